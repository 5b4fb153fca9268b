/*
 * Keeps one persistent instance that owns two audio sources, one for effects and one for music.
 * Start loads five clips from Resources, and soundAudio plays one by name at a fixed or random
 * pitch. Mute toggles both sources together, swaps the sprite on every active Image tagged "mute",
 * and saves through CargarGuardar2dot0, which stores the effects source's mute flag. SetMuteIcons
 * redraws those sprites without changing or saving anything.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Analytics;


public class audioManager : MonoBehaviour
{

    public static audioManager audiomanager;

    public AudioSource audioSource;

   [Space(10),Header("Sounds")]
    private AudioClip button;
    /// <summary>
    /// All five clips are filled in Start. Some resource names differ from the field names: point
    /// loads "audio/point2" and gameOver loads "audio/death".
    /// </summary>
    private AudioClip ballCol;
    private AudioClip point;
    private AudioClip gameOver;
    private AudioClip win;


    [Header("Mute")]
    public Sprite muted;
    public Sprite noMuted;
    
    [Space(10)]
    public AudioSource audioSource_MUSIC;

    void Awake()
    {
        // The first instance becomes the shared one and survives scene loads; later copies destroy
        // themselves.
        if (audiomanager == null)
        {
            audiomanager = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if (audiomanager != this)
            {
                Destroy(this.gameObject);
            }
        }

    }
    void Start()
    {
        // Resources.Load searches Resources folders, and the "as" cast leaves a field null if a
        // clip is missing.
        button = Resources.Load("audio/button") as AudioClip;
        ballCol = Resources.Load("audio/ballCol") as AudioClip;
        point = Resources.Load("audio/point2") as AudioClip;
        gameOver = Resources.Load("audio/death") as AudioClip;
        win = Resources.Load("audio/win") as AudioClip;
    }

    public void soundAudio(string what) //Si cridem aquesta funció li hem d'assignar el So a reproduir
    {
        switch (what)
        {
            case "button":
                audioSource.pitch = 1;
                audioSource.PlayOneShot(button, 1);
                break;
            case "ballCol":
                // Pitch is set on the shared source before each clip, so collisions vary between
                // 0.5 and 1.2 and points between 0.8 and 1.2. Button, gameover and win sounds
                // reset the pitch to 1.
                audioSource.pitch = Random.Range(0.5f, 1.2f);
                audioSource.PlayOneShot(ballCol, 1);
                break;
            case "point":
                audioSource.pitch = Random.Range(0.8f, 1.2f);
                audioSource.PlayOneShot(point, 1);
                break;
            case "gameover":
                audioSource.pitch = 1;
                audioSource.PlayOneShot(gameOver, 1);
                break;
            case "win":
                audioSource.pitch = 1;
                audioSource.PlayOneShot(win, 1);
                break;
            // "stop" only resets the pitch and does not halt playing clips; any unknown name does
            // nothing.
            case "stop":
                audioSource.pitch = 1;
                break;
            default:
                break;
        }
    }

    public void Mute()
    {
        // FindGameObjectsWithTag returns only active objects, so hidden icons keep their old
        // sprite.
        GameObject[] modificarMute = GameObject.FindGameObjectsWithTag("mute");
        // The effects source decides the new state, and the music source is forced to match it.
        if (audioSource.mute)
        {
            audioSource.mute = false;
            audioSource_MUSIC.mute = false;

            foreach (var item in modificarMute)
            { item.GetComponent<Image>().sprite = noMuted; }

        }
        else
        {
            audioSource.mute = true;
            audioSource_MUSIC.mute = true;

            foreach (var item in modificarMute)
            { item.GetComponent<Image>().sprite = muted; }

        }

        // Saving right away keeps the stored Mute value in step with the effects source.
        CargarGuardar2dot0.cargarguardar.Guardar();
    }

    public void SetMuteIcons()
    {
        //Recarca de Iconos de Mute
        GameObject[] modificarMute = GameObject.FindGameObjectsWithTag("mute");
        if (!audioSource.mute)
        {
            foreach (var item in modificarMute)
            { item.GetComponent<Image>().sprite = noMuted; }
        }
        else
        {
            foreach (var item in modificarMute)
            { item.GetComponent<Image>().sprite = muted; }
        }
    }

    /// <summary>
    /// AdManager calls this with false after a finished continue video; the default of true stops
    /// the music before Play.
    /// </summary>
    public void StartMusic(bool restart = true)
    {
        if(restart)
            audioSource_MUSIC.Stop();
        audioSource_MUSIC.Play();
    }
    public void StopMusic()
    {
        audioSource_MUSIC.Pause();
    }


}
