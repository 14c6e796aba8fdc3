/*
 * Holds one static, settable IsImmortal flag that every caller shares for the lifetime of the app
 * domain.
 */
namespace H.Games.BendyRoad.Utilities
{
    public static class ConsoleParameters
    {
        public static bool IsImmortal { get; set; }
    }
}
