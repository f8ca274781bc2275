// Stand-in for JSONStream, the untyped JSON decoder the game calls: objects become Hashtable, arrays ArrayList, numbers double.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class JSONStream
{
    private static readonly JsonDocumentOptions options = new JsonDocumentOptions
    {
        AllowTrailingCommas = true,
        CommentHandling = JsonCommentHandling.Skip,
        MaxDepth = 256
    };

    // Decodes a JSON object. Inside it: objects → Hashtable, arrays → ArrayList, numbers → double,
    // strings → string, true/false → bool, null → null. Gives null (with a warning) for text that is not a JSON object.
    public static Hashtable Decode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    Debug.LogWarning("JSONStream.Decode: the text is JSON " + document.RootElement.ValueKind + ", not an object");
                    return null;
                }
                return (Hashtable)ToValue(document.RootElement);
            }
        }
        catch (JsonException e)
        {
            Debug.LogWarning("JSONStream.Decode: not valid JSON: " + e.Message);
            return null;
        }
    }

    // Reads a UTF-8 JSON file and decodes it; null (with a warning) when the file is missing.
    public static Hashtable loadFile(string path)
    {
        return loadFile(path, false);
    }

    // As loadFile(path), reading the file through the game's own cipher first when decrypt is true.
    public static Hashtable loadFile(string path, bool decrypt)
    {
        if (!File.Exists(path))
        {
            Debug.LogWarning("JSONStream.loadFile: no file " + path);
            return null;
        }
        string text = decrypt ? DecryptFile(path) : File.ReadAllText(path, Encoding.UTF8);
        return Decode(text);
    }

    // The game's cipher lives in its own assembly (Encryption.DecryptFile2String, which reads a file and
    // decrypts it with ClientManager.main.localkey); this assembly is referenced by the game, so it is found by name.
    private static string DecryptFile(string path)
    {
        MethodInfo decryptFile = null;
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type encryption = assembly.GetType("Encryption", false);
            if (encryption == null)
            {
                continue;
            }
            decryptFile = encryption.GetMethod("DecryptFile2String", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (decryptFile != null)
            {
                break;
            }
        }
        if (decryptFile == null)
        {
            throw new InvalidOperationException("JSONStream.loadFile: the game's Encryption.DecryptFile2String(string) is not loaded, cannot decrypt " + path);
        }
        try
        {
            return (string)decryptFile.Invoke(null, new object[] { path });
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    private static object ToValue(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = ToValue(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToValue(item));
                }
                return list;
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
