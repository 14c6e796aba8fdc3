namespace H.Games.BendyRoad
{
    /// <summary>
    /// Sound effects the game plays; SoundData and SoundClip both tag their clips with it.
    /// </summary>
    public enum SoundType
    {
        Jump,
        Hit,
        CollectGem,
        HighScore
    }
}
