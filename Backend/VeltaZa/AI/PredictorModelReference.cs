namespace VeltaZa.AI
{
    /// <summary>
    /// A predictor model by the extension that provides it and the model's name.
    /// </summary>
    internal sealed record PredictorModelReference(string Extension, string Model)
    {
        public override string ToString() => $"{Extension}/{Model}";
    }
}
