namespace H.Games.BendyRoad.Sound
{
    /// <summary>
    /// How SoundData picks its next clip.
    /// </summary>
    public enum PoolType
    {
        Ordered,
        Random
    }
}
