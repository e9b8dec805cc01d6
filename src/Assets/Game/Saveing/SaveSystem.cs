/*
 * Writes, reads and deletes the game state as a BinaryFormatter file in the persistent data
 * folder. Saving builds a GameData from GameStatus. Loading limits which types the formatter may
 * create through a nested binder, and it returns null when no file exists, which GameStatus.Load
 * treats as a new game.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveSystem {
    /// <summary>
    /// Saves game data of highest gen, currency, upgrade cost, and stats to a file in path GameData.rad  
    /// </summary>
    /// <param name="gameStatus"></param>
    public static void SaveData(GameStatus gameStatus) {
        Debug.Log("Saving Game Data");
        var formatter = new BinaryFormatter();
        Debug.Log("Saving (1/6)");
        string path = Application.persistentDataPath + "/GameData.rad";
        Debug.Log("Saving (2/6)");
        // FileMode.Create replaces any earlier save.
        FileStream stream = new FileStream(path, FileMode.Create);
        Debug.Log("Saving (3/6)");
        GameData data = new GameData(gameStatus);
        Debug.Log("Saving (4/6)");
        formatter.Serialize(stream, data);
        Debug.Log("Saving (5/6)");
        stream.Close();
        Debug.Log("Saving (6/6)");
        Debug.Log("Game Data Saved");
    }

    /// <summary>
    /// Loads saved game data  
    /// </summary>
    public static GameData LoadData() {
        Debug.Log("Starting Data Load");
        string path = Application.persistentDataPath + "/GameData.rad";
        Debug.Log("Loading 1/6");
        if (File.Exists(path)) {
            Debug.Log("Loading 2/6");
            // The binder decides which type names from the file may be turned into types during
            // deserialization.
            var formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            Debug.Log("Loading 3/6");
            FileStream stream = new FileStream(path, FileMode.Open);
            if (stream.CanRead == false) {
                Debug.Log("No File Stream");
            }
            Debug.Log("Loading 4/6");
            // as yields null if the file holds some other type, while a type the binder refuses
            // raises a SerializationException here.
            GameData data = formatter.Deserialize(stream) as GameData;
            Debug.Log("Loading 5/6");
            stream.Close();
            Debug.Log("Saving (6/6)");
            Debug.Log("Game Loaded");
            return data;
        }
        else {
            Debug.LogError("Save file not found in " + path);
            return null;
        }
    }

    public static void DeleteData() {
        string path = Application.persistentDataPath + "/GameData.rad";
        // File.Delete does not throw when the file is absent.
        File.Delete(path);
        Debug.Log("File Deleted");
    }

    /// <summary>
    /// Only lets the save data type and primitive values be read from the save file
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            // GameData is matched by its full name alone, so the assembly name stored in the file
            // does not matter for it.
            if (typeName == typeof(GameData).FullName) {
                return typeof(GameData);
            }
            var type = Type.GetType(typeName + ", " + assemblyName);
            // Arrays are judged by their element type, so int[] and string[] pass; Type.GetType
            // returns null for names it cannot resolve, which leads to the exception below.
            var elementType = type != null && type.IsArray ? type.GetElementType() : type;
            if (elementType != null && (elementType.IsPrimitive || elementType == typeof(string))) {
                return type;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

}
