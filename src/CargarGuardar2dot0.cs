/*
 * Keeps one persistent instance that holds the score, the list of won levels and the setting
 * flags. It loads them from a JSON file under persistentDataPath in Awake and writes them back
 * when Guardar is called. Awake also sets the Google ad ids and, unless noAds was loaded as true,
 * creates and loads a banner client. Start maps the active scene name to a game mode. Achievement
 * and leaderboard calls are passed to the cross-platform game services, and their results are only
 * logged.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;



// HOW DATA IS SAVED


[System.Serializable]
class DatosAGuardar // Informació serialitzable que es guardarà al nostre File
{
    /// <summary>
    /// JsonUtility matches these public fields by name, so a renamed int or bool field reads as 0
    /// or false from older save files.
    /// </summary>
    public int BestInfiniteScoreSave; 
    /// <summary>
    /// Guardar stores the live LevelsWon list here, not a copy.
    /// </summary>
    public List<int> LevelsWonSave;

    public bool Mute;
    public bool conectarGPG;
    public bool firstConection;
    public bool noAds;
}
public class CargarGuardar2dot0 : MonoBehaviour
{
    public enum gameModes { menu, levels, endless, onelive, test, tutorial }

    /// <summary>
    /// Set by the first instance that wakes; other classes reach the saved state through it.
    /// </summary>
    public static CargarGuardar2dot0 cargarguardar;

    [HideInInspector] public bool gameOver = false;

    [HideInInspector] public int InfiniteScore = 0;
    [HideInInspector] public int BestInfiniteScore;
    [HideInInspector] public List<int> LevelsWon;
    [HideInInspector] public bool firstConection = true;
    [HideInInspector] public bool conectarGPG = true;
    void Awake()
    {
        // This must be set before Cargar runs below, because Cargar reads from this path.
        DatosPath = Application.persistentDataPath + "/data.dat";

        if (cargarguardar == null)
        {
            cargarguardar = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // Destroy takes effect after the current frame's update, so a duplicate still runs the
            // rest of Awake, including Cargar.
            if (cargarguardar != this)
                Destroy(this.gameObject);
        }
        // When a save file exists, Cargar writes to audioManager.audiomanager, so that singleton
        // must already be set at this point.
        Cargar();

        Application.targetFrameRate = 60;

        //-----------ADVERTESMEN-------------

        SA.CrossPlatform.Advertisement.UM_PlatfromAdIds setup = SA.Foundation.Patterns.SA_ScriptableSingleton<SA.CrossPlatform.Advertisement.UM_GoogleAdsSettings>.Instance.AndroidIds;

        setup.AppId = "YOUR_ADMOB_APP_ID";

        setup.BannerId = "YOUR_ADMOB_BANNER_ID";


        //==========================

        if (!noAds)
        {
            // A banner client is created only when this instance has none yet. Load is requested
            // right after Initialize, without waiting for its callback.
            if (levelsBanner == null)
            {
                levelsBanner = SA.CrossPlatform.Advertisement.UM_AdvertisementService.GetClient(SA.CrossPlatform.Advertisement.UM_AdPlatform.GOOGLE);

                levelsBanner.Initialize((res) =>
                {
                    if (res.IsSucceeded)
                    {
                        Debug.Log("Advertesment platfrom is ready to be used.");
                    }
                    else
                    {
                        Debug.Log("Failed to init " + res.Error.FullMessage);
                    }
                });

                // loading ad

                levelsBanner.Banner.Load((res) =>
                {
                    if (res.IsSucceeded)
                    {
                        Debug.Log("Banner ad loaded");
                    }
                    else
                    {
                        Debug.Log("Failed to load banner ads: " + res.Error.Message);
                    }
                });
            }
        }
        //-----------------

    }
    /// <summary>
    /// Start runs once for the persistent instance, so currentGameMode reflects the scene where it
    /// was first created. A scene name that matches none of these leaves the mode at its default,
    /// menu.
    /// </summary>
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "infinite")
            currentGameMode = gameModes.endless;
        else
        if (SceneManager.GetActiveScene().name == "levels")
            currentGameMode = gameModes.levels;
        else
        if (SceneManager.GetActiveScene().name == "onelive")
            currentGameMode = gameModes.onelive;
        else
        if (SceneManager.GetActiveScene().name == "test")
            currentGameMode = gameModes.test;
        else
        if (SceneManager.GetActiveScene().name == "tutorial")
            currentGameMode = gameModes.tutorial;
        else
        if (SceneManager.GetActiveScene().name == "menu")
            currentGameMode = gameModes.menu;
    }

    [HideInInspector] public gameModes currentGameMode;
    string DatosPath;


    #region Save and Load
    // -------------SAVE AND LOAD---------------
    //SAVE
    public void Guardar() // Metode a cridar perque es cridi el guardat
    {
        // Each call builds a new snapshot and overwrites the whole file.
        DatosAGuardar data = new DatosAGuardar(); // Variable serialitzable amb informació que guardarem

        //Informació a guardar---------

        data.BestInfiniteScoreSave = BestInfiniteScore;
        data.LevelsWonSave = LevelsWon;

        data.conectarGPG = conectarGPG;
        data.firstConection = firstConection;

        data.noAds = noAds;

        // The mute setting is read from the effects source of the audioManager singleton, so that
        // singleton must exist when saving.
        data.Mute = audioManager.audiomanager.audioSource.mute;

        //-------------------------------

        File.WriteAllText(DatosPath, JsonUtility.ToJson(data)); // Es guarda la informació
    }

    //LOAD
    public void Cargar()
    {
        Debug.Log(DatosPath);
        DatosAGuardar data = null;
        if (File.Exists(DatosPath)) // Si el file que busquem existeix
        {
            // Only ArgumentException from malformed JSON is caught and treated as no data.
            // File-read exceptions are not caught.
            try
            {
                data = JsonUtility.FromJson<DatosAGuardar>(File.ReadAllText(DatosPath)); // El que carregarem serà la informació del arxiu
            }
            catch (System.ArgumentException)
            {
                data = null;
            }
        }

        if (data != null)
        {
            // Si volem carregar l'informació obtingut en el file hem de igualar-ho a les nostres variables
            BestInfiniteScore = data.BestInfiniteScoreSave;
            LevelsWon = data.LevelsWonSave;

            conectarGPG = data.conectarGPG;
            firstConection = data.firstConection;

            noAds = data.noAds;

            audioManager.audiomanager.audioSource.mute = data.Mute;
        }
        else // si no existia el file es creara amb les variables a 0
        {

            // With no usable file, the flags keep their field values (conectarGPG and
            // firstConection true, noAds false) and mute is left as it is.
            BestInfiniteScore = 0;

            // Creates a list of one element holding 0, for example [0] with Count 1, instead of an
            // empty list.
            LevelsWon = new List<int>(new int[1]);

        }
    }
    //----------------------------- 
    #endregion
   
    public void AugmentarPuntuacio(int augment)
    {
        // Points are ignored once the shared gameOver flag is set.
        if (!gameOver)
        {
            InfiniteScore += augment;
        }
    }

    [HideInInspector] public const string gameHastag = "\n#OrbitProject";

    /// <summary>
    /// Runs asynchronously; the callback only logs success or the error message, and a failure is
    /// not retried.
    /// </summary>
    public void UnlockAchievement(string id)
    {
        // reports GPGS achievement 
        SA.CrossPlatform.GameServices.UM_GameService.AchievementsClient.Unlock(id, (SA.Foundation.Templates.SA_Result r) =>
        {
            // achievement unlocked successfuly
            if (r.IsSucceeded)
            {
                Debug.Log("AchieUnlocked");
            }
            else // achievement unlocking failed
            {
                Debug.Log("Failed: " + r.Error.FullMessage);
            }

        });
    }

    public void SubmitScore(string id, int score)
    {
        // As with achievements, the outcome is only logged.
        SA.CrossPlatform.GameServices.UM_GameService.LeaderboardsClient.SubmitScore(id, score, 0, (SA.Foundation.Templates.SA_Result result) =>
        {
            // score submitted successfully
            if (result.IsSucceeded)
            {
                Debug.Log("Score submitted successfully");
            }
            else // score submission failed
            {
                Debug.Log("Failed to submit score: " + result.Error.FullMessage);
            }

        });
    }
    /// <summary>
    /// Although declared here, noAds is already filled by Cargar before Awake checks it for the
    /// banner.
    /// </summary>
    [HideInInspector]public bool noAds;
    [HideInInspector]public SA.CrossPlatform.Advertisement.UM_iAdsClient levelsBanner;

}
