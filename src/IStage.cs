/// <summary>
/// One question generator of a stage: returns the number to ask.
/// </summary>
public delegate int QuestionGen( PrimeNumbers prime, MessageGenerator msgGen );

/// <summary>
/// A difficulty stage; Get picks one of its generators by weight and returns the number to ask.
/// </summary>
public interface IStage {
    int Get( PrimeNumbers prime, MessageGenerator msgGen );
}
