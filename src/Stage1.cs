/*
 * Produces one stage-1 question value. MyUtil.GetRandomIndex over _weights selects a generator in
 * _table, which returns 0 or 1, a prime from GetPrimeNumber(2, 7), or the product of two
 * GetCompositeNumber(2, 9) draws.
 */
using UnityEngine;

public class Stage1 : IStage {
    /// <summary>
    /// Entries pair by position with _table, so both arrays must keep the same length.
    /// </summary>
    int[] _weights = new int[] {
        10, 50, 40
    };

     QuestionGen[] _table = new QuestionGen[] {
        // 0 または 1
         ( prime, msgGen ) => {
             int val = Random.Range(0, 2);
             msgGen.SetSpecialNumber(val);
             return val;
         },
        // 素数
         ( prime, msgGen ) => {
             int val = prime.GetPrimeNumber(2, 7);
             msgGen.SetPrimeNumber(val);
             return val;
         },
        // 合成数
         ( prime, msgGen ) => {
             int val01 = prime.GetCompositeNumber(2, 9);
             int val02 = prime.GetCompositeNumber(2, 9);
             msgGen.SetCompositeNumber(val01, val02);
             return val01 * val02;
         },
    };


    public Stage1() {
    }

    public int Get( PrimeNumbers prime, MessageGenerator msgGen ) {
        int no = MyUtil.GetRandomIndex( _weights );
        return _table[no]( prime, msgGen );
    }
}
