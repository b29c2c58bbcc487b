/*
 * Answers primality for 0..maxValue from a sieve of Eratosthenes built in the constructor, and
 * keeps the primes in ascending order for DrawLots. The random pickers redraw from Unity's Random
 * until a value fits. Each range must therefore contain a match, or the loop never returns. Static
 * helpers factor numbers by trial division and look values up in a sorted table.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrimeNumbers {
  private bool[] _isPrime;
  private List<int> _primeNumbers = new List<int>();

  /// <summary>
  /// Kept in ascending order; IsCarmichaelNumber relies on that order to stop early.
  /// </summary>
  private static int[] _carmichaelNumbers = new int[]{
    561,
    1105,
    1729,
    2465,
    2821,
    6601,
    8911,
    10585,
    15841,
    29341,
    41041,
    46657,
    52633,
    62745,
    63973,
    75361,
    101101,
    115921,
    126217,
    162401,
    172081,
    188461,
    252601,
    278545,
    294409,
    314821,
    334153,
    340561,
    399001,
    410041,
    449065,
    488881,
    512461,
    530881,
    552721,
    656601,
    658801,
    670033,
    748657,
    825265,
    838201,
    852841,
    997633,
    1024651,
    1033669,
    1050985,
    1082809,
    1152271,
    1193221,
    1461241,
    1569457,
    1615681,
    1773289,
    1857241,
    1909001,
    2100901,
    2113921,
    2433601,
    2455921,
    2508013,
    2531845,
    2628073,
    2704801,
    3057601,
    3146221,
    3224065,
    3581761,
    3664585,
    3828001,
    4335241,
    4463641,
    4767841,
    4903921,
    4909177,
    5031181,
    5049001,
    5148001,
    5310721,
    5444489,
    5481451,
    5632705,
    5968873,
    6049681,
    6054985,
    6189121,
    6313681,
    6733693,
    6840001,
    6868261,
    7207201,
    7519441,
    7995169,
    8134561,
    8341201,
    8355841,
    8719309,
    8719921,
    8830801,
    8927101,
    9439201,
    9494101,
    9582145,
    9585541,
    9613297,
    9890881
  };

  public PrimeNumbers(int maxValue) {
    _isPrime = new bool[maxValue + 1];

    for (int i = 0; i <= maxValue; i++) {
      _isPrime[i] = true;
    }
    _isPrime[0] = _isPrime[1] = false;

    // Crossing out multiples of each i up to the square root is enough, because any composite up
    // to maxValue has a factor no larger than its root. For 1,000,000 that means i up to 1000.
    for (int i = 2; i * i <= maxValue; i++) {
      if (_isPrime[i]) {
        for (int j = i * 2; j <= maxValue; j += i) {
          _isPrime[j] = false;
        }
      }
    }

    for (int i = 0; i <= maxValue; i++) {
      if (_isPrime[i]) {
        _primeNumbers.Add(i);
      }
    }
  }

  public bool IsPrimeNumber(int val) {
    // A val outside 0..maxValue throws IndexOutOfRangeException.
    return _isPrime[val];
  }

  public int GetCompositeNumber(int min, int max) {
    while( true ) {
      // The int overload of Random.Range excludes its upper bound, so max + 1 makes max inclusive.
      // Any non-prime is accepted, including 0 and 1.
      int val = Random.Range(min, max + 1);
      if(!IsPrimeNumber(val)) {
        return val;
      }
    }
  }

  public int GetOddNumber(int min, int max) {
    while( true ) {
      int val = Random.Range(min, max + 1);
      // In C# a negative odd number gives remainder -1, so only positive odd values pass.
      if( (val % 2) == 1) {
        return val;
      }
    }
  }

  public int GetPrimeNumber(int min, int max) {
    while(true) {
      int val = Random.Range(min, max + 1);
      if(IsPrimeNumber(val)) {
        return val;
      }
    }
  }

  public static bool IsCarmichaelNumber(int val) {
    for(int i = 0; i < _carmichaelNumbers.Length; i++) {
      if(val == _carmichaelNumbers[i]) {
        return true;
      }
      // Because the table is ascending, once val is below an entry no later entry can match.
      if(val < _carmichaelNumbers[i]) {
        break;
      }
    }
    return false;
  }

  public static int[] PrimeFactors(int n) {
    List<int> primes = new List<int>();
    int div = 2;
    int remain = n;
    // Example trace for 12: 2 divides twice (remain 3), div rises to 3, which divides (remain 1),
    // and the loop ends at div 4, giving [2,2,3]. For 7 the loop finds no divisor, so 7 itself is
    // added below. For 1 the result is empty; for 0 it is [0].
    while(div * div <= n) {
      if(remain % div == 0) {
        remain /= div;
        primes.Add(div);
      } else {
        div++;
      }
    }
    if(remain != 1) {
      primes.Add(remain);
    }
    return primes.ToArray();
  }

  public static string GetPrimeFactorsString(int n) {
    int[] primes = PrimeFactors(n);
    List<string> strList = new List<string>();
    for (int i = 0; i < primes.Length; i++) {
      strList.Add(string.Format("{0}", primes[i]));
    }
    // Joins factors with a multiplication sign: 12 becomes "2×2×3" and a prime p becomes just "p".
    return string.Join("×", strList.ToArray());
  }

  public static void CarmichaelTest() {
    for (int i = 0; i < _carmichaelNumbers.Length; i++) {
      int n = _carmichaelNumbers[i];
      int[] primes = PrimeFactors(n);
      List<string> strList = new List<string>();
      for (int j = 0; j < primes.Length; j++) {
        strList.Add(string.Format("{0}", primes[j]));
      }
      string str = string.Join("×", strList.ToArray());
    }
  }

  /// <summary>
  /// Draws a random prime up to the player's maxSearchPrimeNumber. In silver mode it skips primes
  /// that already hold silver; otherwise it skips primes that hold gold. The loop stops at the
  /// first prime above the limit.
  /// </summary>
  public int DrawLots(PlayerData playerData, bool drawInSilver) {
    List<int> list = new List<int>();
    int i = 0;
    for(; i < _primeNumbers.Count; i++) {
      if(_primeNumbers[i] > playerData.GetMaxSearchPrimeNumber()) {
        break;
      }
      if(drawInSilver && playerData.IsSilver(_primeNumbers[i])) {
        continue;
      }
      if(!drawInSilver && playerData.IsGold(_primeNumbers[i])) {
        continue;
      }
      list.Add(_primeNumbers[i]);
    }
    // If every candidate was skipped, the next prime past the limit is offered. Example: with the
    // limit at 2 and 2 gold, the list is empty, i is 1, and 3 is returned.
    if(i < _primeNumbers.Count && list.Count == 0) {
      list.Add(_primeNumbers[i]);
    }
    // -1 only when every prime in the sieve up to the limit was skipped and no larger prime
    // remains.
    if(list.Count == 0) return -1;
    return list[Random.Range(0, list.Count)];
  }
}
