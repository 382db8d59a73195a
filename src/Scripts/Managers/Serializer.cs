/*
 * Writes GameManager.saveData to savedData.dat under the persistent data path with BinaryFormatter
 * and reads it back at startup. On reading, a nested binder accepts only primitives, strings, the
 * three save types, and arrays or System.Collections.Generic types built from them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

internal class Serializer
{
    /// <summary>
    /// File.Create replaces any existing file. Only IOException is caught and logged; other
    /// exceptions reach the caller.
    /// </summary>
    public static void SerializeData()
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Create(GameManager.persistentDataPath + Path.DirectorySeparatorChar + "savedData.dat");
            bf.Serialize(file, GameManager.saveData);

            file.Close();
        }
        catch (IOException io)
        {
            Logger.Log(io.Message);
        }
    }

    /// <summary>
    /// A missing or zero-length file gives a fresh SaveData. An IO or serialization error is
    /// logged, and GameManager.saveData keeps whatever value it had before.
    /// </summary>
    public static void DeserializeData()
    {
        try
        {
            FileInfo fi = new FileInfo(GameManager.persistentDataPath + Path.DirectorySeparatorChar + "savedData.dat");

            if (fi.Exists && fi.Length > 0)
            {
                BinaryFormatter bf = new BinaryFormatter();
                // Attaches the type check so that only allowed types are rebuilt from the file.
                bf.Binder = new SaveDataBinder();
                using FileStream file = File.Open(GameManager.persistentDataPath + Path.DirectorySeparatorChar + "savedData.dat", FileMode.Open);
                // The "as" cast stores null if the root object is not a SaveData.
                GameManager.saveData = bf.Deserialize(file) as SaveData;

                file.Close();
            }
            else
            {
                Logger.Log("Could not deserialize data");
                Logger.Log("savedData.dat does not exists!");
                Logger.Log("Created a new savedata");
                GameManager.saveData = new SaveData();
            }
        }
        catch (IOException io)
        {
            Logger.Log(io.Message);
        }
        catch (SerializationException s)
        {
            Logger.Log(s.Message);
        }
    }

    // This method iterates through all fields and writes them into the log file
    private static void LogPropertyValues(object instance, FieldInfo[] properties, StreamWriter sr, int level = 0)
    {
        
    }

    // Only lets the save data types and generic collections of them be read back
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// A type name that cannot be resolved, or that fails the check, throws
        /// SerializationException, which DeserializeData catches.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed in save data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Recursive check. List&lt;ScoreData&gt; passes, int[] passes through its element type,
        /// and Dictionary&lt;string, object&gt; fails because object is not allowed.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsPrimitive || type == typeof(string) || type == typeof(SaveData) || type == typeof(ScoreData) || type == typeof(PosData))
            {
                return true;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
