// Stand-in for Odin Serializer (Sirenix.Serialization): the formatters that assemblies register, over a binary stream.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sirenix.Serialization;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public class RegisterFormatterAttribute(Type formatterType) : Attribute
{
    public readonly Type FormatterType = formatterType;
}

public interface IDataWriter
{
    void WriteInt32(int value);
}

public interface IDataReader
{
    int ReadInt32();
}

class BinaryData(Stream stream) : IDataWriter, IDataReader
{
    public void WriteInt32(int value) => new BinaryWriter(stream).Write(value);

    public int ReadInt32() => new BinaryReader(stream).ReadInt32();
}

public abstract class Serializer
{
    /// <summary>
    /// Gives the int serializer for any T, so other T throw on the cast; Odin picks one matching T.
    /// </summary>
    public static Serializer<T> Get<T>() => (Serializer<T>)(object)new Int32Serializer();
}

public abstract class Serializer<T> : Serializer
{
    public abstract void WriteValue(T value, IDataWriter writer);

    public abstract T ReadValue(IDataReader reader);
}

class Int32Serializer : Serializer<int>
{
    public override void WriteValue(int value, IDataWriter writer) => writer.WriteInt32(value);

    public override int ReadValue(IDataReader reader) => reader.ReadInt32();
}

public abstract class MinimalBaseFormatter<T>
{
    public void Serialize(T value, IDataWriter writer) => Write(ref value, writer);

    public T Deserialize(IDataReader reader)
    {
        var value = default(T);
        Read(ref value, reader);
        return value;
    }

    protected abstract void Read(ref T value, IDataReader reader);

    protected abstract void Write(ref T value, IDataWriter writer);
}

public static class SerializationUtility
{
    public static byte[] SerializeValue<T>(T value)
    {
        var stream = new MemoryStream();
        FormatterFor<T>().Serialize(value, new BinaryData(stream));
        return stream.ToArray();
    }

    public static T DeserializeValue<T>(byte[] bytes) => FormatterFor<T>().Deserialize(new BinaryData(new MemoryStream(bytes)));

    /// <summary>
    /// Only assembly-registered formatters are searched, and First throws if none fits; Odin falls
    /// back to its built-in ones.
    /// </summary>
    static MinimalBaseFormatter<T> FormatterFor<T>() => (MinimalBaseFormatter<T>)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
        .SelectMany(assembly => assembly.GetCustomAttributes<RegisterFormatterAttribute>())
        .Select(registered => registered.FormatterType)
        .First(typeof(MinimalBaseFormatter<T>).IsAssignableFrom));
}
