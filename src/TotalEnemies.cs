/// <summary>
/// The kills counted by kind.
/// </summary>
public static class TotalEnemies
{
    public static int TotalGangster;
    public static int TotalRobots;
}
