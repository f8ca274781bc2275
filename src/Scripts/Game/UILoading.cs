/*
 * Shows a loading screen that survives scene loads, with a random tip, one of three random images
 * and a progress bar. progressSetStreamingBundleList supplies the bundles to watch. From then on,
 * Update calls progressUpdate every frame, and progressUpdate builds the bar's fill and status
 * text from DataManager's loaded and streaming bundle tables. It can also wait for the lobby
 * scene. When the loading group's canvas group is gone, the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{
    public static UILoading main;

    public Camera sceneCamera;
    public Canvas canvas;

    public CanvasGroup loadGroup;
    public AnimationCurve loadGroup_FadeCurve = new AnimationCurve();

    public Text loadText_Tutorial;
    public Text loadText_Status;
    public Text loadText_Bundle;

    public Image[] loadImageRandom;

    public Image progressBar;
    /// <summary>
    /// Bundles watched by progressUpdate. Each one is worth progressBarPerBundlePercentage of the
    /// bundle part of the bar.
    /// </summary>
    string[] progressStreamingBundle = new string[0];
    /// <summary>
    /// The bar is drawn by scaling its x axis. It starts at 0.001 so that the bar is never scaled
    /// to zero.
    /// </summary>
    Vector3 progressBarScale = new Vector3(0.001f, 1f, 1f);
    float progressBarPerBundlePercentage = 1f;
    float progressBarCurrentPercentage = 0f;
    /// <summary>
    /// progressBarStart becomes true once a bundle list is given. progressBarEnd freezes the bar
    /// after completion until a new list resets it.
    /// </summary>
    bool progressBarStart = false;
    bool progressBarEnd = false;
    bool progressLoadLobby = true;

    static readonly string[] tips = new string[]
    {
        "Have fun and enjoy playing!",
        "Gear yourself up and setup your mercenary skills. It's a mutual help towards others who will help you.",
        "Don't forget to setup your skills before heading into battle",
        "Passive skills only work when they are put into the skill slots",
        "Carefully choose your active skills",
        "You can add friends and create or join guilds to have friends when playing",
        "Guild and solo rankings will give you great amount of resources to help in your adventure",
        "Don’t be afraid to use potions, they are cheap and very effective",
        "The more attacks you can perform, the faster you charge your overdrive guage",
        "Try learning blasters’ attack patterns, dangerous ones are choreographed with a warning sign",
        "You can have it easy with auto play, but you won't go very far",
        "Mercenaries will only assist you when you press the assist command",
        "Skills will help you greatly in reducing your down time when your combo ends",
        "Some skills are weak but fast, some are strong and can stagger bosses",
        "Overdrive and exceed will give you a small frame of being invincible",
        "Remember, blocking attacks will help you prevent all damage from enemies"
    };

    // Use this for initialization
    void Awake()
    {
        main = this;
    }

    void Start()
    {
        // Keeps the loading screen alive while scenes change underneath it.
        DontDestroyOnLoad(gameObject);

        name = "01_UI";

        UIX.groupLoading.initial(loadGroup, false);
        // The int overload of Random.Range excludes its upper bound, so any of the tips can be
        // chosen.
        loadText_Tutorial.text = tips[Random.Range(0,tips.Length)];
        loadText_Status.text = "Waiting...";

        // Index 0–2, so loadImageRandom needs at least three entries.
        loadImageRandom[Random.Range(0, 3)].gameObject.SetActive(true);

        UIX.groupLoading.show();
    }

    // Update is called once per frame
    void Update()
    {
        // Once the loading group has no canvas group left, the whole loading object is destroyed.
        if (UIX.groupLoading.canvasGroup!=null)
        {
            UIX.groupLoading.update(loadGroup_FadeCurve);
        }
        else
        {
            clear();
        }

        string updateText = "Streaming Assets...";
        foreach (KeyValuePair<string, WWW> streamingBundle in DataManager.assetBundleStreamingList)
        {
            updateText += "\n" + streamingBundle.Key + " " + string.Format(string.Format("{0:00.00}",streamingBundle.Value.progress * 100)) + "%";
        }
        loadText_Bundle.text = string.Empty;

        progressUpdate();
    }

    public void clear()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Starts a fresh progress run. With an empty list, progressUpdate does nothing, so the bar and
    /// status stay as they were.
    /// </summary>
    public void progressSetStreamingBundleList(string[] newStreamingBundle, bool isProgressLoadLobby)
    {
        progressStreamingBundle = newStreamingBundle;
        progressBarPerBundlePercentage = 1f / progressStreamingBundle.Length;
        progressLoadLobby = isProgressLoadLobby;

        progressBarEnd = false;
        progressBarStart = true;
    }

    /// <summary>
    /// With a lobby load, bundles fill 80% of the bar and the finished lobby scene adds the last
    /// 20%. With 5 bundles, 3 loaded and one at 0.5 progress, the sum is (0.2·3 + 0.2·0.5)·0.8 =
    /// 0.56, and the status stays "Downloading content...".
    /// </summary>
    void progressUpdate()
    {
        if (!progressBarEnd)
        {
            if (progressBarStart)
            {
                if (progressStreamingBundle.Length > 0)
                {
                    progressBarCurrentPercentage = 0f;

                    bool contentLoadComplete = true;
                    float contentLoadMaxX = progressLoadLobby ? 0.8f : 1f;

                    // Any asset source other than OnlineBundle fills the whole bundle part at once
                    // and counts as complete.
                    if (DataManager.assetResourceType == DataManager.AssetResourceTypes.OnlineBundle)
                    {
                        for (int i = 0; i < progressStreamingBundle.Length; i++)
                        {
                            if (DataManager.assetBundleLoaded.ContainsKey(progressStreamingBundle[i]))
                            {
                                progressBarCurrentPercentage += progressBarPerBundlePercentage;
                            }
                            else
                            {
                                contentLoadComplete = false;

                                if (DataManager.assetBundleStreamingList.ContainsKey(progressStreamingBundle[i]))
                                {
                                    progressBarCurrentPercentage += progressBarPerBundlePercentage * DataManager.assetBundleStreamingList[progressStreamingBundle[i]].progress;
                                }
                            }
                        }

                        progressBarCurrentPercentage *= contentLoadMaxX;
                    }
                    else
                    {
                        progressBarCurrentPercentage = contentLoadMaxX;
                    }

                    // The run is incomplete until ClientManager reports that the lobby scene has
                    // loaded, even if every bundle is done.
                    if (progressLoadLobby)
                    {
                        if (ClientManager.main.lobbyLoadSceneComplete)
                        {
                            progressBarCurrentPercentage += 0.2f;
                        }
                        else
                        {
                            contentLoadComplete = false;
                        }
                    }

                    //Completed
                    if (contentLoadComplete)
                    {
                        // The run stops here, and the bar keeps its last scale from this frame.
                        loadText_Status.text = "Starting...";
                        progressBarEnd = true;
                    }//Progressing
                    else
                    {
                        loadText_Status.text = "Downloading content...";
                    }


                    // The clamp keeps the scale between 0.001 and 1; the lower bound matches the
                    // initial scale.
                    progressBarCurrentPercentage = Mathf.Clamp(progressBarCurrentPercentage, 0.001f, 1f);
                    progressBarScale.x = progressBarCurrentPercentage;
                    progressBar.rectTransform.localScale = progressBarScale;
                }
            }
            else
            {
                // Shown until progressSetStreamingBundleList is called.
                loadText_Status.text = "Waiting...";
            }
        }
    }
}
