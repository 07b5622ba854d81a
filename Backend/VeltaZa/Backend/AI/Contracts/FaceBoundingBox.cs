namespace VeltaZa.Backend.AI.Contracts
{
    // Rectangle in image coordinates.
    internal class FaceBoundingBox
    {
        private float x;
        private float y;
        /// <summary>
        /// Right edge is X + Width and bottom edge is Y + Height; X 10 with Width 50 gives a right
        /// edge of 60.
        /// </summary>
        private float width;
        private float height;

        // Left coordinate.
        public float X { get => x; set => x = value; }
        // Top coordinate.
        public float Y { get => y; set => y = value; }
        // Box width.
        public float Width { get => width; set => width = value; }
        // Box height.
        public float Height { get => height; set => height = value; }
    }
}
