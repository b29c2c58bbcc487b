/*
 * Builds the companion's spoken lines and the factor formula shown for a number. Each Make method
 * picks one entry at random from a WordList list chosen by index. Several choose the list by
 * whether PrimeNumbers reports the value as prime, or by the special cases 0, 1, 57 and Carmichael
 * numbers. The reward and gold messages fill %like%, %number% and %end% placeholders in a template
 * with further random picks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageGenerator {
    WordList _wordList;
    PrimeNumbers _primeNumbers;

    public MessageGenerator( PrimeNumbers prime, WordList wordList ) {
        _primeNumbers = prime;
        _wordList = wordList;
    }

    public void SetSpecialNumber( int val ) {
        // ダミー、使うことはないはず
    }

    public void SetPrimeNumber( int val ) {
        // ダミー、使うことはないはず
    }

    public void SetCompositeNumber(int val) {
        // ダミー、使うことはないはず

    }

    public void SetCompositeNumber( int v0, int v1 ) {
        // ダミー、使うことはないはず
    }

    public string MakeStartMessage() {
        List<string> wordList = _wordList.StartWord(0);

        // Random.Range with ints excludes the max, so the index runs from 0 to Count-1. An empty
        // list yields index 0, and the indexer then throws.
        int index = Random.Range(0, wordList.Count);
        return wordList[ index ];
    }

    public string MakeSuccessMessage( int val ) {
        List<string> wordList = null;
        // Only the prime 2 gets list 0 and only the non-prime 57 gets list 1. Every other value,
        // including primes such as 3, falls through to list 2.
        if ( _primeNumbers.IsPrimeNumber( val ) ) {
            if (val == 2) {
                wordList = _wordList.SuccessWord(0);
            }
        } else if (val == 57) {
            wordList = _wordList.SuccessWord(1);
        }
        if ( wordList == null ) {
            wordList = _wordList.SuccessWord(2);
        }

        int index = Random.Range(0, wordList.Count);
        return wordList[index];
    }

    public string MakeFormula( int val ) {
        string text = string.Empty;
        // Branch order matters: the prime check comes first, then 0 and 1, then 57, then
        // Carmichael numbers, and all of these show the bare number. Only the remaining composites
        // get a factor formula.
        if ( _primeNumbers.IsPrimeNumber( val ) ) {
            text = string.Format( "{0}", val );
        } else {
            // 素数以外
            if ( val == 0 || val == 1) {
                text = string.Format("{0}", val);
            } else if ( val == 57 ) {
                text = string.Format("{0}", val);
            } else if ( PrimeNumbers.IsCarmichaelNumber( val ) ) {
                text = string.Format("{0}", val);
            } else {
                int[] primeFactors = PrimeNumbers.PrimeFactors( val );
                List<string> list = new List<string>();
                for ( int i = 0; i < primeFactors.Length; i++ ) {
                    list.Add( string.Format( "{0}", primeFactors[i] ) );
                }

                // For 15, with factors {3, 5}, the result is "15=3×5".
                string formula = string.Join("×", list.ToArray());
                text = string.Format("{0}={1}", val, formula );
            }
        }

        return text;
    }

    public string MakeFormulaComment( int val) {
        List<string> wordList;
        // Mirrors MakeFormula's branches so the comment matches the displayed formula, using lists
        // 0 to 4 in that order.
        if ( _primeNumbers.IsPrimeNumber( val ) ) {
            wordList = _wordList.ResultFormulaWord( 0 );
        } else {
            if ( val == 0 || val == 1) {
                wordList = _wordList.ResultFormulaWord(1);
            } else if ( val == 57 ) {
                wordList = _wordList.ResultFormulaWord(2);
            } else if ( PrimeNumbers.IsCarmichaelNumber( val ) ) {
                wordList = _wordList.ResultFormulaWord(3);
            } else {
                wordList = _wordList.ResultFormulaWord(4);
            }
        }
        int index = Random.Range( 0, wordList.Count );
        return wordList[index];
    }

    public string MakeResultComment( int val, int loveLv) {
        float rnd = Random.value;
        string text = string.Empty;

        // Random.value lies in 0 to 1 inclusive, so about half the time a prime or non-prime line
        // for the love level is used, and otherwise a general line.
        if ( rnd <= 0.5f ) {
            List<string> wordList;
            if ( _primeNumbers.IsPrimeNumber( val) ) {
                wordList = _wordList.ResultPrimeWord(loveLv);
            } else {
                wordList = _wordList.ResultNonPrimeWord(loveLv);
            }
            int index = Random.Range(0, wordList.Count);
            text = wordList[index];
        } else {
            List<string> wordList = _wordList.ResultOtherWord( loveLv );
            int index = Random.Range(0, wordList.Count);
            text = wordList[index];
        }

        return text;
    }

    public string MakeRecommendRewardMessage() {
        List<string> wordList = _wordList.RecommendRewardWord(0);

        int index = Random.Range(0, wordList.Count);
        return wordList[index];
    }

    public string MakeLotteryNumberMessage( string lotteryNumberString) {
        List<string> wordList1 = _wordList.GetRewardWord(0);
        List<string> wordList2 = _wordList.LikeWord(0);
        List<string> wordList3 = _wordList.EndWord(0);

        int index = Random.Range(0, wordList1.Count);
        string text1 = wordList1[index];

        index = Random.Range(0, wordList2.Count);
        string text2 = wordList2[index];

        index = Random.Range(0, wordList3.Count);
        string text3 = wordList3[index];

        // Replacements run in order, so a %number% or %end% inside the chosen like word would also
        // be replaced by the later steps.
        string text4 = text1.Replace("%like%", text2);
        text4 = text4.Replace("%number%", lotteryNumberString);
        text4 = text4.Replace("%end%", text3);

        return text4;
    }

    public string MakeRewardNgMessage() {
        List<string> wordList1 = _wordList.FailRewardWord(0);
        List<string> wordList2 = _wordList.LikeWord(0);

        int index = Random.Range(0, wordList1.Count);
        string text1 = wordList1[index];

        index = Random.Range(0, wordList2.Count);
        string text2 = wordList2[index];

        // Fills only %like%; any other placeholder in the template stays as literal text.
        return text1.Replace("%like%", text2);
    }

    public string MakeGoldPrimeNumberMessage(string lotteryNumberString) {
        List<string> wordList1 = _wordList.GetGoldWord(0);
        List<string> wordList2 = _wordList.LikeWord(0);
        List<string> wordList3 = _wordList.EndWord(0);

        int index = Random.Range(0, wordList1.Count);
        string text1 = wordList1[index];

        index = Random.Range(0, wordList2.Count);
        string text2 = wordList2[index];

        index = Random.Range(0, wordList3.Count);
        string text3 = wordList3[index];

        // Uses the same fill order as MakeLotteryNumberMessage, with templates taken from the gold
        // list.
        string text4 = text1.Replace("%like%", text2);
        text4 = text4.Replace("%number%", lotteryNumberString);
        text4 = text4.Replace("%end%", text3);

        return text4;
    }

    public string MakeGoldPrimeNumberNGMessage() {
        List<string> wordList = _wordList.FailGoldWord(0);

        int index = Random.Range(0, wordList.Count);
        return wordList[index];
    }
}
