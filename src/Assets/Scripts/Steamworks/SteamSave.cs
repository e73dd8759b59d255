using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;

public static class SteamSave
{

    public static void WriteSave(string SaveFileName, string dataToStore)
    {
        Debug.Log("Saving data!");

        //BinaryFormatter enables us to read and write binary files easier
        BinaryFormatter bFormatter = new BinaryFormatter();
        //Setup the directory for saving data, which is in the "Application.persistentDataPath"
        //SaveFileName is the string which is used to name the specific save file
        string filePath = Application.persistentDataPath + "/" + SaveFileName + ".dat";
        //Create the file for writing or opening
        FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate);
        //Create the save data, which is fully serializable
        PlayerSave saveData = new PlayerSave();
        //Store the data we want to store
        saveData.saveData = dataToStore;
        //Serialzie the save data to be put into the file
        bFormatter.Serialize(fileStream, saveData);
        //Close the file to prevent loss or corruption
        fileStream.Close();
    }

    public static bool LoadSave(string SaveFileName, ref string saveData)
    {
        Debug.Log("Loading " + SaveFileName + " data!");

        //Setup the directory for saving data, which is in the "Application.persistentDataPath"
        //SaveFileName is the string which is used to name the specific save file
        string filePath = Application.persistentDataPath + "/" + SaveFileName + ".dat";

        Debug.Log("File path: " + filePath);

        //Check to see if the save file even exists, if it doesn't, well that's a problem
        if (File.Exists(filePath))
        {
            //using's are handy. They are a quick way of having automatic "close"s at the end
            //Open the file
            using (FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate))
            {
                try
                {
                    //Create BinaryFormatter to deserialize the file
                    BinaryFormatter bFormatter = new BinaryFormatter();
                    //Only the save data class may be read back from the file
                    bFormatter.Binder = new PlayerSaveBinder();
                    //Deserialize the file into a PlayerSave class
                    PlayerSave saveData_Temp = (PlayerSave)bFormatter.Deserialize(fileStream);

                    //Close the file for safety
                    fileStream.Close();

                    //Set the return value to data from PlayerSave
                    saveData = saveData_Temp.saveData;
                    //Return "true" because the save file was loaded successfully
                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogError(e + " This exception was caught deserializing.");
                    //Return "false" because the save file was not loaded, likely due to a failed save
                    return false;
                }
            }
        }
        else
        {
            Debug.Log("Save file does not exist.");
            //Return "false" because the save file was not loaded
            return false;
        }

        
    }

    public static void DeleteOneLifeModeSave(string SaveFileName)
    {
        Debug.Log("Erasing data!");

        string filePath = Application.persistentDataPath + "/" + SaveFileName + ".dat";

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    sealed class PlayerSaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(PlayerSave).FullName)
            {
                return typeof(PlayerSave);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

}

[Serializable]
public class PlayerSave
{
    //Store all of the data we want to store in this class
    //This string holds a JSON string with all the relevant save data in it
    public string saveData;

}
