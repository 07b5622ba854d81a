namespace VeltaZa.Backend.AI.Contracts
{
    // Metadata entry describing one detected face.
    internal class DetectedFace
    {
        private string faceId;
        private int observationIndex;
        private float detectionScore;
        /// <summary>
        /// Null means no quality value was supplied, which is different from a score of zero.
        /// </summary>
        private float? qualityScore;
        /// <summary>
        /// The setter keeps the caller's array reference, so later edits to that array show through
        /// here.
        /// </summary>
        private float[] embedding;
        private string modelName;
        /// <summary>
        /// Starts as an empty box so readers get zero coordinates instead of null, but the setter
        /// can still assign null.
        /// </summary>
        private FaceBoundingBox boundingBox = new FaceBoundingBox();
        private FacePoint[] landmarks;

        // Identifier of the face.
        public string FaceId { get => faceId; set => faceId = value; }
        // Position of this face in the observations list.
        public int ObservationIndex { get => observationIndex; set => observationIndex = value; }
        // Detection confidence.
        public float DetectionScore { get => detectionScore; set => detectionScore = value; }
        // Optional quality indicator.
        public float? QualityScore { get => qualityScore; set => qualityScore = value; }
        // Embedding vector extracted from the detected face.
        public float[] Embedding { get => embedding; set => embedding = value; }
        // Name of the model that produced this detection/embedding.
        public string ModelName { get => modelName; set => modelName = value; }
        // Bounding box of the face.
        public FaceBoundingBox BoundingBox { get => boundingBox; set => boundingBox = value; }
        // Landmark points of the face.
        public FacePoint[] Landmarks { get => landmarks; set => landmarks = value; }
    }
}
