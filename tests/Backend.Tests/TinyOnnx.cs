using System.Text;

namespace Backend.Tests;

/// <summary>
/// Writes tiny ONNX models (the ModelProto protobuf, by hand) for the tests: constants, Gather, GlobalAveragePool,
/// Flatten, MatMul... over float and int64 tensors.
/// </summary>
internal sealed class TinyOnnx
{
    private readonly List<byte[]> _nodes = new();
    private readonly List<byte[]> _initializers = new();
    private readonly List<byte[]> _inputs = new();
    private readonly List<byte[]> _outputs = new();

    public const int Float = 1;
    public const int Int64 = 7;

    /// <summary>A graph input; a dimension given as null is symbolic.</summary>
    public TinyOnnx Input(string name, int elementType, params long?[] shape)
    {
        _inputs.Add(ValueInfo(name, elementType, shape));
        return this;
    }

    public TinyOnnx Output(string name, int elementType, params long?[] shape)
    {
        _outputs.Add(ValueInfo(name, elementType, shape));
        return this;
    }

    public TinyOnnx Initializer(string name, long[] dims, float[] values)
    {
        _initializers.Add(FloatTensor(name, dims, values));
        return this;
    }

    public TinyOnnx Node(string opType, string[] inputs, string[] outputs, params (string Name, long Value)[] intAttributes)
    {
        var node = new Proto();
        foreach (var input in inputs) node.String(1, input);
        foreach (var output in outputs) node.String(2, output);
        node.String(3, opType + "_" + _nodes.Count);
        node.String(4, opType);
        foreach (var (name, value) in intAttributes)
        {
            node.Message(5, new Proto().String(1, name).Varint(3, value).Varint(20, 2).ToArray());
        }

        _nodes.Add(node.ToArray());
        return this;
    }

    /// <summary>A Constant node that yields <paramref name="values" /> of shape <paramref name="dims" />.</summary>
    public TinyOnnx Constant(string output, long[] dims, float[] values)
    {
        var node = new Proto().String(2, output).String(3, "Constant_" + _nodes.Count).String(4, "Constant");
        node.Message(5, new Proto().String(1, "value").Message(5, FloatTensor(output + "_value", dims, values)).Varint(20, 4).ToArray());
        _nodes.Add(node.ToArray());
        return this;
    }

    public void Save(string path)
    {
        var graph = new Proto();
        foreach (var node in _nodes) graph.Message(1, node);
        graph.String(2, "tiny");
        foreach (var initializer in _initializers) graph.Message(5, initializer);
        foreach (var input in _inputs) graph.Message(11, input);
        foreach (var output in _outputs) graph.Message(12, output);

        var model = new Proto()
            .Varint(1, 8)
            .String(2, "Backend.Tests")
            .Message(7, graph.ToArray())
            .Message(8, new Proto().String(1, "").Varint(2, 13).ToArray());
        File.WriteAllBytes(path, model.ToArray());
    }

    private static byte[] FloatTensor(string name, long[] dims, float[] values)
    {
        var tensor = new Proto();
        foreach (var dim in dims) tensor.Varint(1, dim);
        tensor.Varint(2, Float);
        tensor.String(8, name);
        var raw = new byte[values.Length * 4];
        Buffer.BlockCopy(values, 0, raw, 0, raw.Length);
        tensor.Bytes(9, raw);
        return tensor.ToArray();
    }

    private static byte[] ValueInfo(string name, int elementType, long?[] shape)
    {
        var dims = new Proto();
        for (var i = 0; i < shape.Length; i++)
        {
            dims.Message(1, shape[i] is { } value ? new Proto().Varint(1, value).ToArray() : new Proto().String(2, name + "_d" + i).ToArray());
        }

        var tensorType = new Proto().Varint(1, elementType).Message(2, dims.ToArray());
        var type = new Proto().Message(1, tensorType.ToArray());
        return new Proto().String(1, name).Message(2, type.ToArray()).ToArray();
    }

    /// <summary>Protobuf wire format: varints and length-delimited fields.</summary>
    private sealed class Proto
    {
        private readonly MemoryStream _stream = new();

        public Proto Varint(int field, long value)
        {
            WriteVarint((ulong)(field << 3));
            WriteVarint((ulong)value);
            return this;
        }

        public Proto String(int field, string value) => Bytes(field, Encoding.UTF8.GetBytes(value));

        public Proto Message(int field, byte[] message) => Bytes(field, message);

        public Proto Bytes(int field, byte[] value)
        {
            WriteVarint((ulong)((field << 3) | 2));
            WriteVarint((ulong)value.Length);
            _stream.Write(value);
            return this;
        }

        public byte[] ToArray() => _stream.ToArray();

        private void WriteVarint(ulong value)
        {
            while (value >= 0x80)
            {
                _stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }

            _stream.WriteByte((byte)value);
        }
    }
}
