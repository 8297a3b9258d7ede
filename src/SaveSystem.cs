/*
 * Keeps progress and settings in PlayerPrefs and mirrors them to two line-based files under the
 * persistent data path. Each line is a "Key:value" pair encrypted with a fixed password. Loading
 * writes every pair back into PlayerPrefs, numbers as floats and anything else as strings. Saving
 * rebuilds the lines from current state and overwrites the file. SaveGame appends the active
 * scene's name to the comma-terminated completed list, and the Delete methods remove files and
 * restore default prefs.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveSystem : SingletonBehaviour<SaveSystem>
{
    public const string PLAYER_PREFS_LEVEL_COMPLETED = "Level Completed";
    public const float PLAYER_PREFS_LEVEL_COMPLETED_DEFAULT_VAL = -1f;
    public const string PLAYER_PREFS_VOLUME = "Volume";
    public const float PLAYER_PREFS_VOLUME_DEFAULT_VAL = 1f;
    public const string PLAYER_PREFS_INVERT_MOUSE = "Invert Mouse";
    public const float PLAYER_PREFS_INVERT_MOUSE_DEFAULT_VAL = 1f;

    [SerializeField] private bool loadOnAwake;
    [SerializeField] private string gameSaveFileName = "save.dat";
    [SerializeField] private string settingsFileName = "settings.dat";
    private string filesPath;
    private const string password = "<SAVE_FILE_PASSWORD>";

    private void Awake()
    {
        // The trailing slash lets file names be appended directly.
        filesPath = Application.persistentDataPath + "/";

        if (loadOnAwake)
        {
            // Loading must come first so the volume read below is the saved one.
            LoadAll();
            AudioListener.volume = PlayerPrefs.GetFloat(PLAYER_PREFS_VOLUME);
        }
    }

    public void LoadAll()
    {
        LoadGame();
        LoadSettings();
    }

    public void LoadGame()
    {
        load(gameSaveFileName);
    }

    public void SaveGame()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        string completedLevels = PlayerPrefs.GetString(PLAYER_PREFS_LEVEL_COMPLETED, string.Empty);
        string[] completedLevelsSplit = completedLevels.Split(',');

        //Remove duplicates
        for (int i = 0; i < completedLevelsSplit.Length - 1; i++)
        {
            for (int j = i + 1; j < completedLevelsSplit.Length; j++)
            {
                if (completedLevelsSplit[i] == completedLevelsSplit[j])
                {
                    // Removes the first occurrence of a repeated name and its comma from the
                    // joined string: "A,B,A," becomes "B,A,".
                    completedLevels = completedLevels.Remove(completedLevels.IndexOf(completedLevelsSplit[i]), completedLevelsSplit[i].Length + 1);
                }
            }
        }

        //Add level if it is not already there
        if (!("," + completedLevels).Contains("," + currentScene.name + ","))
        {
            completedLevels += currentScene.name + ",";
        }

        // Only the file changes here; the completed-list pref picks up this entry when the game
        // file is next loaded, because the key written matches PLAYER_PREFS_LEVEL_COMPLETED.
        string[] data =
        {
           "Level Completed:" + completedLevels
        };

        save(gameSaveFileName, data);
	}

    public void LoadSettings()
    {
        load(settingsFileName);
    }

    public void SaveSettings()
    {
        float volume = AudioListener.volume;
        // Invert mouse comes from prefs with default 1, while volume is read live from the audio
        // listener.
        float invertMouse = PlayerPrefs.GetFloat(PLAYER_PREFS_INVERT_MOUSE, PLAYER_PREFS_INVERT_MOUSE_DEFAULT_VAL);
        string[] data =
        {
            "Volume:" + volume,
            "Invert Mouse:" + invertMouse
        };

        save(settingsFileName, data);
    }

    private void load(string fileName)
    {
        if (!Directory.Exists(filesPath))
        {
            Directory.CreateDirectory(filesPath);
        }

        // OpenOrCreate turns a missing file into an empty one, which falls through to the defaults
        // below.
        using (FileStream fileStream = new FileStream(filesPath + fileName, FileMode.OpenOrCreate))
        {
            Encryptor encryptor = new Encryptor();
            StreamReader streamReader = new StreamReader(fileStream);
            string line;
            bool emptyFile = true;

            while ((line = streamReader.ReadLine()) != null)
            {
                emptyFile = false;

                string decryptedLine = encryptor.DecryptString(line, password);
                // The key is the part before the first colon, and the value is the part after it,
                // up to any further colon.
                string[] dataToStore = decryptedLine.Split(':');

                //If the saves are corupted/tampered with float.parse fails and the value will be saved as text and not as a number
                try
                {
                    // "Volume:0.5" is stored as a float; the completed list, even an empty one,
                    // fails parsing and is stored as a string.
                    PlayerPrefs.SetFloat(dataToStore[0], float.Parse(dataToStore[1]));
                }
                catch
                {
                    PlayerPrefs.SetString(dataToStore[0], dataToStore[1]);
                }
            }

            // An empty file resets the prefs of the file being loaded only.
            if (emptyFile)
            {
                // Any file name other than the game save takes the settings defaults.
                if (fileName == gameSaveFileName) setDefaultsGame(); else setDefaultsSettings();
            }

            streamReader.Close();
            fileStream.Close();
        }
    }

    private void save(string fileName, string[] data)
    {
        if (!Directory.Exists(filesPath))
        {
            Directory.CreateDirectory(filesPath);
        }

        // Create replaces any existing file, so each save writes the full set of lines.
        using (FileStream fileStream = new FileStream(filesPath + fileName, FileMode.Create))
        {
            Encryptor encryptor = new Encryptor();
            StreamWriter streamWriter = new StreamWriter(fileStream);

            foreach (string line in data)
            {
                streamWriter.WriteLine(encryptor.EncryptString(line, password));
            }

            streamWriter.Close();
            fileStream.Close();
        }
    }

    private void setDefaults()
    {
        setDefaultsGame();
        setDefaultsSettings();
    }

    private void setDefaultsGame()
    {
        PlayerPrefs.SetString(PLAYER_PREFS_LEVEL_COMPLETED, string.Empty);
    }

    private void setDefaultsSettings()
    {
        PlayerPrefs.SetFloat(PLAYER_PREFS_VOLUME, PLAYER_PREFS_VOLUME_DEFAULT_VAL);
        PlayerPrefs.SetFloat(PLAYER_PREFS_INVERT_MOUSE, PLAYER_PREFS_INVERT_MOUSE_DEFAULT_VAL);
    }

    /// <summary>
    /// Only the game file and the completed list are reset; settings stay.
    /// </summary>
    public void DeleteSave()
    {
        if (File.Exists(filesPath + gameSaveFileName))
        {
            File.Delete(filesPath + gameSaveFileName);
        }

        setDefaultsGame();
    }

    public void DeleteSettings()
    {
        if (File.Exists(filesPath + settingsFileName))
        {
            File.Delete(filesPath + settingsFileName);
        }

        setDefaultsSettings();
    }

    public void DeleteAll()
    {
        if (Directory.Exists(filesPath))
        {
            // Removes the whole persistent data folder, not just the two files; load and save
            // recreate it.
            Directory.Delete(filesPath, true);
        }

        setDefaults();
    }

    /// <summary>
    /// Copies a folder's files, overwriting same-named ones, and recurses into subfolders when
    /// copySubDirs is set; a missing source copies nothing.
    /// </summary>
    private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
    {
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);

        if (!dir.Exists)
        {
            return;
        }

        // Get the subdirectories for the specified directory.
        DirectoryInfo[] dirs = dir.GetDirectories();
        // If the destination directory doesn't exist, create it.
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        // Get the files in the directory and copy them to the new location.
        FileInfo[] files = dir.GetFiles();
        foreach (FileInfo file in files)
        {
            string temppath = Path.Combine(destDirName, file.Name);
            file.CopyTo(temppath, true);
        }

        // If copying subdirectories, copy them and their contents to new location. 
        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = Path.Combine(destDirName, subdir.Name);
                DirectoryCopy(subdir.FullName, temppath, copySubDirs);
            }
        }
    }
}
