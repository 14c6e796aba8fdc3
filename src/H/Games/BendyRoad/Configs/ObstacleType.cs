namespace H.Games.BendyRoad.Configs
{
    /// <summary>
    /// Obstacle kinds in order of difficulty; LevelGenerator unlocks one more per difficulty level.
    /// </summary>
    public enum ObstacleType
    {
        Low,
        Tall,
        Wide
    }
}
