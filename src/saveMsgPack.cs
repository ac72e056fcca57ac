using System.IO;
using MessagePack;
using MessagePack.Resolvers;
using UnityEngine;

/// <summary>
/// MessagePackでセーブデータをファイルに保存する (persistentDataPath/クラス名.dat)
/// </summary>
public static class saveMsgPack
{
    static readonly MessagePackSerializerOptions options = ContractlessStandardResolverAllowPrivate.Options;

    static string path<T>()
    {
        return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".dat");
    }

    public static void save<T>(T obj)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(path<T>(), MessagePackSerializer.Serialize(obj, options));
    }

    public static T load<T>()
    {
        return MessagePackSerializer.Deserialize<T>(File.ReadAllBytes(path<T>()), options);
    }

    public static bool hasFile<T>()
    {
        return File.Exists(path<T>());
    }

    public static void clearData<T>()
    {
        if (hasFile<T>()) File.Delete(path<T>());
    }
}
