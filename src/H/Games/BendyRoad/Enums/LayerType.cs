namespace H.Games.BendyRoad.Enums
{
    /// <summary>
    /// Each name is a layer name in the project; LayerConverter looks them up by name.
    /// </summary>
    public enum LayerType
    {
        Default,
        Player,
        Obstacle,
        Score,
        Platform,
        Turn,
        LevelGenerator,
        SpeedUp,
        Model
    }
}
