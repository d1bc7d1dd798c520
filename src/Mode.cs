/// <summary>
/// Settings of one game mode; a new instance is Easy, of kind EasyNLimit, with 5 lives and 20
/// turns.
/// </summary>
public class Mode
{
    public Mode()
    {
        MaxLives = 5;
        MaxTurns = 20;
        CurrentDifficulty = Difficulty.Easy;
        CurrentModeKind = ModeKind.EasyNLimit;
    }

    public int MaxLives { get; set; }
    public int MaxTurns { get; set; }
    public Difficulty CurrentDifficulty { get; set; }
    public ModeKind CurrentModeKind { get; set; }
}
