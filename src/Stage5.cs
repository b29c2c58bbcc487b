/*
 * Produces one stage-5 question value. MyUtil.GetRandomIndex over _weights picks either a prime
 * from GetPrimeNumber(361, 9409) or a product of two primes drawn from GetPrimeNumber(10, 99).
 */
using UnityEngine;

public class Stage5 : IStage {
    int[] _weights = new int[] {
        50, 50
    };

     QuestionGen[] _table = new QuestionGen[] {
        // 素数
         ( prime, msgGen ) => {
             int val = prime.GetPrimeNumber(361, 9409);
             msgGen.SetPrimeNumber(val);
             return val;
         },
        // 素数 x 素数
         ( prime, msgGen ) => {
             int MIN = 361;
             int MAX = 9409;
             int val = 0;
             // Pairs are redrawn until the product is within 361 to 9409 inclusive. For example,
             // 11 and 13 give 143 and are drawn again, while 19 and 23 give 437 and pass.
             while (true) {
                 int v0 = prime.GetPrimeNumber(10, 99);
                 int v1 = prime.GetPrimeNumber(10, 99);
                 val = v0* v1;
                 if ( MIN <= val && val <= MAX ) {
                     msgGen.SetCompositeNumber( v0, v1 );
                     break;
                 }
             }
             return val;
     },
    };

    public Stage5() {
    }

    public int Get( PrimeNumbers prime, MessageGenerator msgGen ) {
        int no = MyUtil.GetRandomIndex(_weights);
        return _table[no]( prime, msgGen );
    }
}
