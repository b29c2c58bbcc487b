/*
 * Produces one stage-6 question value. MyUtil.GetRandomIndex over _weights picks either a prime
 * from GetPrimeNumber(9409, 100000) or a product of two primes drawn from GetPrimeNumber(101,
 * 997).
 */
using UnityEngine;

public class Stage6 : IStage {
    int[] _weights = new int[] {
        50, 50
    };

     QuestionGen[] _table = new QuestionGen[] {
        // 素数
         ( prime, msgGen ) => {
             int val = prime.GetPrimeNumber(9409, 100000);
             msgGen.SetPrimeNumber(val);
             return val;
         },
        // 素数 x 素数
         ( prime, msgGen ) => {
             int MIN = 9409;
             int MAX = 100000;
             int val = 0;
             // Pairs are redrawn until the product is within 9409 to 100000 inclusive. For
             // example, 101 and 997 give 100697 and are drawn again, while 307 and 311 give 95477
             // and pass.
             while (true) {
                 int v0 = prime.GetPrimeNumber(101, 997);
                 int v1 = prime.GetPrimeNumber(101, 997);
                 val = v0* v1;
                 if ( MIN <= val && val <= MAX ) {
                     msgGen.SetCompositeNumber( v0, v1 );
                     break;
                 }
             }
             return val;
     },
    };

    public Stage6() {

    }

    public int Get( PrimeNumbers prime, MessageGenerator msgGen ) {
        int no = MyUtil.GetRandomIndex(_weights);
        return _table[no]( prime, msgGen );
    }
}
