namespace FT8101Debugger
{
    /// <summary>
    /// Keep PenThickness above HalfOfPenThickness, because static initializers run in textual
    /// order.
    /// </summary>
    internal static class DrawingConstants
    {
        // Rows: 行数
        public static readonly int Rows = 200;
        // Columms: 列数
        public static readonly int Columms = 10;
        // line thickness of line
        public static readonly double PenThickness = 1d;
        // line thickness of pen/2
        public static readonly double HalfOfPenThickness = PenThickness / 2;
    }
}
