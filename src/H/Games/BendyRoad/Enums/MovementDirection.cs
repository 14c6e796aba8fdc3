namespace H.Games.BendyRoad.Enums
{
    public enum MovementDirection
    {
        Left,
        Right
    }
}
