namespace H.Games.BendyRoad.Pool
{
    /// <summary>
    /// ObjectPool calls Refresh on every one of these in an object each time it spawns it.
    /// </summary>
    public interface IPoolObject
    {
        void Refresh();
    }
}
