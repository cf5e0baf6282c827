/*
 * Converts save objects to and from JSON with Unity's JsonUtility, as UTF-8 bytes either in a file
 * or in memory, and can pass the text through a per-character XOR. Reading and writing check the
 * same encryptSaveData flag, so data written with one setting reads back only with that same
 * setting.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class SaveFileManager : MonoBehaviour
{
    [SerializeField]
    private bool encryptSaveData;
    public static SaveFileManager singleton;

    /// <summary>
    /// Only the first instance becomes singleton; later ones stay alive but unreferenced, and
    /// nothing keeps this object across scene loads.
    /// </summary>
    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
    }

    public T ReadSaveFile<T>(string _filePath)
    {
        T saveData;
        byte[] data = File.ReadAllBytes(_filePath);
        string stringData = Encoding.UTF8.GetString(data, 0, data.Length);
        if (encryptSaveData)
        {
            stringData = EncryptDecryptData(stringData);

        }
        saveData = JsonUtility.FromJson<T>(stringData);
        return saveData;
    }

    public void SaveFile<T>(T _saveData, string _filePath)
    {
        string data = JsonUtility.ToJson(_saveData);
        if (encryptSaveData)
        {
            data = EncryptDecryptData(data);
        }
        byte[] binaryData = Encoding.UTF8.GetBytes(data);
        File.WriteAllBytes(_filePath, binaryData);
    }

    public T ReadFromDataByte<T>(byte[] _data)
    {
        T saveData;
        string stringData = Encoding.UTF8.GetString(_data, 0, _data.Length);
        if (encryptSaveData)
        {
            stringData = EncryptDecryptData(stringData);
        }
        saveData = JsonUtility.FromJson<T>(stringData);
        return saveData;
    }

    public byte[] SaveToDataByte<T>(T _saveData)
    {
        string data = JsonUtility.ToJson(_saveData);
        if (encryptSaveData)
        {
            data = EncryptDecryptData(data);
        }
        byte[] binaryData = Encoding.UTF8.GetBytes(data);
        return binaryData;
    }

    /// <summary>
    /// XOR with the same fixed value undoes itself, so one method both scrambles and restores the
    /// text. It changes only the low eight bits of each char.
    /// </summary>
    public string EncryptDecryptData(string data)
    {
        StringBuilder inSb = new StringBuilder(data);
        StringBuilder outSb = new StringBuilder(data.Length);
        char c;
        for (int i = 0; i < data.Length; i++)
        {
            c = inSb[i];
            c = (char)(c ^ 216);
            outSb.Append(c);
        }
        return outSb.ToString();
    }
}
