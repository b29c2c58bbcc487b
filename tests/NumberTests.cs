/*
 * Checks PrimeNumbers, MessageGenerator and the six stages against independent reckonings. The
 * sieve is compared with trial division, factoring and the Carmichael test with known numbers.
 * MarkedWords fills every word list of a WordList with a line naming that list and index, so each
 * message shows which list and entry it was drawn from. The stage test draws 300 numbers per stage
 * and checks each against a predicate built from primes and products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

public class NumberTests
{
    /// <summary>
    /// One sieve up to 1,000,000 is built once and shared by the tests of this class.
    /// </summary>
    private static readonly PrimeNumbers Primes = new PrimeNumbers(1000000);

    /// <summary>
    /// Tries divisors 2 through floor(sqrt n): for 49 the range is 2..7, so 7 is tried; for 2 and 3
    /// the count clamps to 0 and the empty All gives true.
    /// </summary>
    private static bool TrialPrime(int n) => n >= 2 && Enumerable.Range(2, Math.Max(0, (int)Math.Sqrt(n) - 1)).All(d => n % d != 0);

    [Theory]
    [InlineData(10)]
    [InlineData(50)]   // 49 = 7 x 7 just below the top
    [InlineData(122)]  // 121 = 11 x 11 just below the top
    [InlineData(1000)]
    public void SieveMatchesTrialDivision(int max)
    {
        var primes = new PrimeNumbers(max);
        // Every n from 0 to max - 1 is checked, so the inline values put a square just below the
        // top of the sieve.
        for (int n = 0; n < max; n++) Assert.Equal(TrialPrime(n), primes.IsPrimeNumber(n));
    }

    [Fact]
    public void FactorsAndCarmichaelNumbers()
    {
        // Factors come ascending, with repeats, as for 12 = 2 × 2 × 3.
        Assert.Equal(new[] { 2, 2, 3 }, PrimeNumbers.PrimeFactors(12));
        Assert.Equal(new[] { 97 }, PrimeNumbers.PrimeFactors(97));
        Assert.Equal(new[] { 2, 101 }, PrimeNumbers.PrimeFactors(202));
        Assert.Equal(new[] { 3, 11, 17 }, PrimeNumbers.PrimeFactors(561));
        Assert.Equal("2×2×3", PrimeNumbers.GetPrimeFactorsString(12));
        Assert.True(PrimeNumbers.IsCarmichaelNumber(561));
        Assert.True(PrimeNumbers.IsCarmichaelNumber(9890881));
        Assert.False(PrimeNumbers.IsCarmichaelNumber(562));
        Assert.False(PrimeNumbers.IsCarmichaelNumber(10000000));
    }

    /// <summary>A word list whose every list holds one line naming the list and index.</summary>
    internal static WordList MarkedWords(params (string list, string line)[] overrides)
    {
        WordList words = ScriptableObject.CreateInstance<WordList>();
        // Reflection finds every instance field that WordList itself declares non-public; each is
        // set through Engine.Set by its name.
        foreach (var field in typeof(WordList).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
        {
            // Six lists per field, each with one line: field name followed by index, such as
            // "_successWord0".
            var lists = Enumerable.Range(0, 6).Select(i => new WordList.WordData { wordList = new List<string> { field.Name + i } }).ToList();
            // An override replaces the only line of list 0 of the named field.
            foreach (var o in overrides.Where(o => o.list == field.Name)) lists[0].wordList[0] = o.line;
            Engine.Set(words, field.Name, lists);
        }
        return words;
    }

    [Fact]
    public void FormulaAndItsCommentFollowTheSameBranches()
    {
        var gen = new MessageGenerator(Primes, MarkedWords());
        // Primes get comment list 0, 0 and 1 list 1, 57 list 2, the Carmichael number 561 list 3,
        // and other composites list 4 along with a formula that shows their factors.
        var cases = new (int number, string formula, int comment)[]
        {
            (7, "7", 0), (0, "0", 1), (1, "1", 1), (57, "57", 2), (561, "561", 3), (12, "12=2×2×3", 4), (9991, "9991=97×103", 4),
        };
        foreach (var (number, formula, comment) in cases)
        {
            Assert.Equal(formula, gen.MakeFormula(number));
            Assert.Equal("_resultFormulaWord" + comment, gen.MakeFormulaComment(number));
        }
    }

    [Fact]
    public void MessagesPickTheirListsAndFillThePlaceholders()
    {
        var gen = new MessageGenerator(Primes, MarkedWords(
            ("_getRewardWord", "%like%%number%%end%"), ("_getGoldWord", "gold %number% %like%%end%"),
            ("_failRewardWord", "no %like%"), ("_likeWord", "L%number%"), ("_endWord", "E")));
        Assert.Equal("_successWord0", gen.MakeSuccessMessage(2));
        Assert.Equal("_successWord1", gen.MakeSuccessMessage(57));
        Assert.Equal("_successWord2", gen.MakeSuccessMessage(3));
        Assert.Equal("_successWord2", gen.MakeSuccessMessage(4));
        // "%like%%number%%end%" becomes "L%number%%number%%end%", then "L1717%end%", then
        // "L1717E".
        Assert.Equal("L1717E", gen.MakeLotteryNumberMessage("17")); // %like% first, so its %number% is filled too
        Assert.Equal("gold 13 L13E", gen.MakeGoldPrimeNumberMessage("13"));
        // No number is given here, so the %number% brought in by the like line stays in the text.
        Assert.Equal("no L%number%", gen.MakeRewardNgMessage());
        Assert.Equal("_failGoldWord0", gen.MakeGoldPrimeNumberNGMessage());
        Assert.Equal("_startWord0", gen.MakeStartMessage());
        Assert.Equal("_recommendRewardWord0", gen.MakeRecommendRewardMessage());
        // Either list may be chosen, but always at the index passed in.
        Assert.Contains(gen.MakeResultComment(7, 3), new[] { "_resultPrimeWord3", "_resultOtherWord3" });
        Assert.Contains(gen.MakeResultComment(8, 4), new[] { "_resultNonPrimeWord4", "_resultOtherWord4" });
    }

    /// <summary>
    /// True when some a in 2..999 divides n with factor(a) and other (factor when null) holding for
    /// n / a; 36 passes with factors limited to composites up to 9 as 4 × 9.
    /// </summary>
    private static bool Product(int n, Func<int, bool> factor, Func<int, bool> other = null) =>
        Enumerable.Range(2, 998).Any(a => n % a == 0 && factor(a) && (other ?? factor)(n / a));

    [Fact]
    public void EachStageAsksNumbersInItsRanges()
    {
        bool Prime(int n) => Primes.IsPrimeNumber(n);
        bool Composite(int n) => !Prime(n);
        bool Odd(int n) => n % 2 == 1;
        // Each stage is paired with a predicate naming the primes and products it may ask.
        var stages = new (IStage stage, Func<int, bool> valid)[]
        {
            (new Stage1(), n => n == 0 || n == 1 || (Prime(n) && n <= 7) || Product(n, f => f <= 9 && Composite(f))),
            (new Stage2(), n => n >= 10 && n <= 81 && (Prime(n) || Product(n, f => f <= 9 && Composite(f)))),
            (new Stage3(), n => (Prime(n) && n >= 10 && n <= 133) || Product(n, f => Odd(f) && f >= 11 && f <= 19, f => Prime(f) && f >= 3 && f <= 7)),
            (new Stage4(), n => (Prime(n) && n >= 121 && n <= 361) || Product(n, f => Odd(f) && f >= 11 && f <= 19)),
            (new Stage5(), n => n >= 361 && n <= 9409 && (Prime(n) || Product(n, f => Prime(f) && f >= 11 && f <= 97))),
            (new Stage6(), n => n >= 9409 && n <= 100000 && (Prime(n) || Product(n, f => Prime(f) && f >= 101 && f <= 997))),
        };
        var gen = new MessageGenerator(Primes, MarkedWords());
        foreach (var (stage, valid) in stages)
        {
            // With 300 draws per stage, every number must fit its predicate and both a prime and a
            // composite must appear.
            var drawn = Enumerable.Range(0, 300).Select(_ => stage.Get(Primes, gen)).ToList();
            Assert.All(drawn, n => Assert.True(valid(n), $"{stage.GetType().Name} asked {n}"));
            Assert.Contains(drawn, Prime);
            Assert.Contains(drawn, Composite);
        }
    }
}
