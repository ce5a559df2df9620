/*
 * Stores one string per file. Save overwrites the file with the string in BinaryWriter's
 * length-prefixed form, and Load reads it back with BinaryReader, returning null when the file
 * does not exist. Begin sets a Mono environment variable at startup.
 */
using UnityEngine;
using System.IO;

public class SerializeManager : BaseManager<SerializeManager>
{
    public override void Begin()
    {
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

    }

 
    public void Save(string fileName, string data)
    {
        using (BinaryWriter writer = new BinaryWriter(File.Open(fileName, FileMode.Create)))
        {
            //Escribimos la cadena de caracteres
            writer.Write(data);
        }
    }

    public string Load(string fileName)
    {
        if (File.Exists(fileName))
        {
            using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open)))
            {
                //Recuperamos la cadena de caracteres
                return reader.ReadString();
            }
        }

        return null;
    }


    public void DeleteFile(string fileName)
    {
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }
    }

    /// <summary>
    /// Path and name are joined by plain concatenation, so path must end with its own separator.
    /// </summary>
    public static void DeleteFile(string path, string fileName)
    {
        if (File.Exists(path + fileName))
        {
            File.Delete(path + fileName);
        }
    }
}
