/*
 * Produces one stage-4 question value. MyUtil.GetRandomIndex over _weights picks either a prime
 * from GetPrimeNumber(121, 361) or the product of two GetOddNumber(10, 20) draws, such as 11 × 13
 * = 143.
 */
using UnityEngine;

public class Stage4 : IStage {
    int[] _weights = new int[] {
        50, 50
    };

     QuestionGen[] _table = new QuestionGen[] {
        // 素数
         ( prime, msgGen ) => {
             int val = prime.GetPrimeNumber(121, 361);
             msgGen.SetPrimeNumber(val);
             return val;
         },
        // 合成数
         ( prime, msgGen ) => {
             int val01 = prime.GetOddNumber(10, 20);
             int val02 = prime.GetOddNumber(10, 20);
             int val = val01 * val02;
             msgGen.SetCompositeNumber(val01, val02);
             return val;
         },
    };

    public Stage4() {
    }

    public int Get( PrimeNumbers prime, MessageGenerator msgGen ) {
        int no = MyUtil.GetRandomIndex(_weights);
        return _table[no]( prime, msgGen );
    }
}
