/*
 * Keeps player progress in a binary file under the persistent data path, written as a version
 * number followed by one data object. LoadData first fills GameManager.env with defaults. If no
 * file exists, it copies any old PlayerPrefs progress and writes a fresh file. Otherwise it reads
 * the version and the matching DataV1 or DataV2, and rewrites the file in the current format when
 * that version is older. Every load and save reads or writes GameManager.env directly, so that
 * instance must exist before LoadData or SaveByVersion runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// First save format, still read so that older files can be upgraded to DataV2.
/// </summary>
[System.Serializable]
public class DataV1
{
    public int highScore;
    public int highLevel;
    public int gems;
    public int characterSelected;
    public bool[] listOfCharacters;
    public DataV1()
    {

    }

}

/// <summary>
/// Current save format: the DataV1 fields plus firstGame, isNoted, note and timerNote.
/// </summary>
[System.Serializable]
public class DataV2
{
    public int highScore;
    public int highLevel;
    public int gems;
    public int characterSelected;
    public bool[] listOfCharacters;
    public bool firstGame;
    public bool isNoted;
    public int note;
    public float timerNote;

    public DataV2()//Construct
    {

    }
}
public class BackupManager : MonoBehaviour
{
    /// <summary>
    /// Single live instance; any later BackupManager destroys its own game object in Awake.
    /// </summary>
    public static BackupManager env;

    /// <summary>
    /// Written at the start of every file and used to pick the save format; a file with a smaller
    /// number is loaded and then rewritten with this one.
    /// </summary>
    private int version = 2;
    /// <summary>
    /// Length of the default skin array and of the PlayerPrefs scan; a loaded file replaces the
    /// array with whatever length it stored.
    /// </summary>
    private int numberCharactersSkin = 60;
    private string path;

    /// <summary>
    /// Lets the deserializer build only the two data classes, the int header and the bool array;
    /// any other type name throws, which LoadData catches and logs, keeping the defaults.
    /// </summary>
    private sealed class SaveBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(DataV1).FullName) return typeof(DataV1);
            if (typeName == typeof(DataV2).FullName) return typeof(DataV2);
            if (typeName == typeof(int).FullName) return typeof(int);
            if (typeName == typeof(bool[]).FullName) return typeof(bool[]);
            throw new SerializationException("Unexpected type in backup: " + typeName);
        }
    }

    private void Awake()
    {
        if (env != null && env != this)
        {
            Destroy(gameObject);
        }
        else
        {
            env = this;
        }

        path = Application.persistentDataPath + "/gamesave.dat";
    }

    /// <summary>
    /// Only skin 0 starts owned and firstGame starts true; these values remain for any field a
    /// later load does not set, such as the four DataV2-only fields when a V1 file is read.
    /// </summary>
    private void InitDefaultValues()
    {
        GameManager.env.infosCharacters = new bool[numberCharactersSkin];
        GameManager.env.infosCharacters[0] = true;
        for (int i = 1; i < numberCharactersSkin; i++)
        {
            GameManager.env.infosCharacters[i] = false;
        }
        GameManager.env.characterSelected = 0;
        GameManager.env.highScore = 0;
        GameManager.env.highLevel = 0;
        GameManager.env.diamonds = 0;
        GameManager.env.firstGame = true;
        GameManager.env.isNoted = false;
        GameManager.env.note = 0;
        GameManager.env.timerNote = 0;
    }

    private void LoadCharactersSkinList()
    {
        for (int i = 0; i < numberCharactersSkin; i++)
        {
            string jsonStr = PlayerPrefs.GetString("ListCharacters" + i);
            // GetString returns an empty string for a missing key, so unset slots are skipped and
            // keep false.
            if (jsonStr != "")
            {
                Character newPlayerSkin = JsonUtility.FromJson<Character>(jsonStr); //convert from string

                if (newPlayerSkin.isAcquired)
                {
                    GameManager.env.infosCharacters[i] = true;
                }
            }
        }
    }

    private void GetPlayerPrefsIfExist()
    {
        // The Diamonds key marks old PlayerPrefs progress; DeleteAll then removes every key, not
        // only those read here, so this copy happens at most once.
        if (PlayerPrefs.HasKey("Diamonds"))
        {
            LoadCharactersSkinList();
            GameManager.env.characterSelected = PlayerPrefs.GetInt("CharacterSelected");
            GameManager.env.highScore = PlayerPrefs.GetInt("HighScore");
            GameManager.env.highLevel = PlayerPrefs.GetInt("HighLevel");
            GameManager.env.diamonds = PlayerPrefs.GetInt("Diamonds");
            PlayerPrefs.DeleteAll();
        }
      
    }
    public void LoadData()
    {
        InitDefaultValues();
        // With no file, the defaults plus any copied values are written out at once, so the next
        // start takes the file branch.
        if (!File.Exists(path))
        {
            GetPlayerPrefsIfExist();
            try
            {
                SaveByVersion();
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error during backup: " + e);
                
            }
        }else{


        BinaryFormatter bf =  new BinaryFormatter();
        bf.Binder = new SaveBinder();
        FileStream file = File.Open(path, FileMode.Open);
        int latestVersion;
        try
        {
            // The first object in the file is the version header written by SaveByVersion.
            latestVersion = (int)bf.Deserialize(file);
        }
        catch (System.Exception e)
        {
            // An empty or cut file, e.g. from a save the app was killed in, leaves the defaults.
            Debug.LogError("Error while loading the backup: " + e);
            file.Close();
            return;
        }
        // Example: a header of 1 is read as DataV1, then the file is rewritten with header 2, the
        // DataV1 values and defaults for the rest. A header other than 1 or 2 loads nothing in
        // LoadByVersion.
        if (latestVersion < version)
        {
            try
            {
                LoadByVersion(latestVersion, bf, file);
                // Closed before SaveByVersion deletes and recreates the file at the same path.
                file.Close();
                SaveByVersion();
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error: " + e);
            }
        }else{
            try
            {
                 LoadByVersion(latestVersion, bf, file);
            }
            catch(System.Exception e)
            {
                Debug.LogError("Error while loading the backup: " + e);
            }
        }

        file.Close();
        }
    }
    /// <summary>
    /// This parameter hides the version field: it is the header read from the file, not the current
    /// format.
    /// </summary>
    private void LoadByVersion(int version, BinaryFormatter bf, FileStream file)
    {
        switch (version)
        {
            case 1:
                LoadDataV1((DataV1)bf.Deserialize(file));
                break;
            case 2:
                LoadDataV2((DataV2)bf.Deserialize(file));
                break;
        }
    }

    private void LoadDataV1(DataV1 data)
    {

        GameManager.env.highScore = data.highScore;
        GameManager.env.highLevel = data.highLevel;
        GameManager.env.diamonds = data.gems;
        GameManager.env.characterSelected = data.characterSelected;
        // Takes the saved array as is, so its length comes from the file rather than
        // numberCharactersSkin.
        GameManager.env.infosCharacters = data.listOfCharacters;
    }
    private void LoadDataV2(DataV2 data)
    {

        GameManager.env.highScore = data.highScore;
        GameManager.env.highLevel = data.highLevel;
        GameManager.env.diamonds = data.gems;
        GameManager.env.characterSelected = data.characterSelected;
        GameManager.env.infosCharacters = data.listOfCharacters;
        GameManager.env.firstGame = data.firstGame;
        GameManager.env.isNoted = data.isNoted;
        GameManager.env.note = data.note;
        GameManager.env.timerNote = data.timerNote;
    }
    /// <summary>
    /// Always writes the current format: the old file is removed, then the version header and the
    /// matching data object are written; IO errors propagate to the caller.
    /// </summary>
    public void SaveByVersion()
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        BinaryFormatter bf =  new BinaryFormatter();
        FileStream file = File.Create(path);
        //write the version at the beginning of the file
        bf.Serialize(file, version);
        switch (version)
        {
            case 1:
                bf.Serialize(file, SaveDataV1());
                break;
            case 2:
                bf.Serialize(file, SaveDataV2());
                break;
        }
        file.Close();
    }
    private DataV1 SaveDataV1()
    {
        return new DataV1()
        {
            highScore = GameManager.env.highScore,
            highLevel = GameManager.env.highLevel,
            gems = GameManager.env.diamonds,
            characterSelected = GameManager.env.characterSelected,
            listOfCharacters = GameManager.env.infosCharacters,
        };
    }
    private DataV2 SaveDataV2()
    {
        return new DataV2()
        {
            highScore = GameManager.env.highScore,
            highLevel = GameManager.env.highLevel,
            gems = GameManager.env.diamonds,
            characterSelected = GameManager.env.characterSelected,
            listOfCharacters = GameManager.env.infosCharacters,
            firstGame = GameManager.env.firstGame,
            isNoted = GameManager.env.isNoted,
            note = GameManager.env.note,
            timerNote = GameManager.env.timerNote,
        };
    }
}
