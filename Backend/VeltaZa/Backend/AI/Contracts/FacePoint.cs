namespace VeltaZa.Backend.AI.Contracts
{
    // Compact point representation.
    internal class FacePoint
    {
        /// <summary>
        /// Because this is a class, entries in a landmark array may be null and are shared by
        /// reference.
        /// </summary>
        private float x;
        private float y;

        // X coordinate.
        public float X { get => x; set => x = value; }
        // Y coordinate.
        public float Y { get => y; set => y = value; }
    }
}
