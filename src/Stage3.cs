/*
 * Produces one stage-3 question value. MyUtil.GetRandomIndex over _weights picks either a prime
 * from GetPrimeNumber(10, 133), or an odd number from GetOddNumber(10, 20) multiplied by a prime
 * from GetPrimeNumber(3, 7), such as 11 × 3 = 33.
 */
using UnityEngine;

public class Stage3 : IStage {
    int[] _weights = new int[] {
        50, 50
    };

     QuestionGen[] _table = new QuestionGen[] {
        // 素数
         ( prime, msgGen ) => {
             int val = prime.GetPrimeNumber(10, 133);
             msgGen.SetPrimeNumber(val);
             return val;
         },
        // 奇数 x 素数
         ( prime, msgGen ) => {
             int val01 = prime.GetOddNumber(10, 20);
             int val02 = prime.GetPrimeNumber(3, 7);
             int val = val01 * val02;
             msgGen.SetCompositeNumber(val01, val02);
             return val;
         },
    };

    public Stage3() {
    }

    public int Get( PrimeNumbers prime, MessageGenerator msgGen ) {
        int no = MyUtil.GetRandomIndex(_weights);
        return _table[no]( prime, msgGen );
    }
}
