/// <summary>
/// Three car states: StandBy, Racing and Egg.
/// </summary>
public enum eCarState { StandBy, Racing, Egg }
