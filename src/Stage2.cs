/*
 * Produces one stage-2 question value. MyUtil.GetRandomIndex over _weights chooses between a prime
 * from GetPrimeNumber(10, 81) and a composite built from two GetCompositeNumber(2, 9) draws.
 */
using UnityEngine;

public class Stage2 : IStage {
    int[] _weights = new int[] {
        50, 50
    };

     QuestionGen[] _table = new QuestionGen[] {
        // 素数
         ( prime, msgGen ) => {
             int val = prime.GetPrimeNumber(10, 81);
             msgGen.SetPrimeNumber(val);
             return val;
         },
        // 合成数
         ( prime, msgGen ) => {
             int MIN = 10;
             int MAX = 81;
             int val = 0;
             // Pairs are redrawn until the product lies in 10 to 81 inclusive. For example, a pair
             // of 4 and 4 gives 16 and passes, while any product under 10 is drawn again.
             while (true) {
                 int v0 = prime.GetCompositeNumber(2, 9);
                 int v1 = prime.GetCompositeNumber(2, 9);
                 val = v0* v1;
                 if ( MIN <= val && val <= MAX ) {
                     msgGen.SetCompositeNumber( v0, v1 );
                     break;
                 }
             }
             return val;
     },
    };

    public Stage2() {
    }

    public int Get(PrimeNumbers prime, MessageGenerator msgGen ) {
        int no = MyUtil.GetRandomIndex(_weights);
        return _table[no]( prime, msgGen );
    }
}
