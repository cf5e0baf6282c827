/*
 * Plays a win cutscene for a world. ShowCutscene starts the "Primary" animation, loads the
 * cutscene sprite for that world through AssetLoader, sets it on the image, and then plays
 * "CutscenePrime". CutsceneDone later reveals the skip button, and a click on it runs the stored
 * callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WelviLio.Game.AssetLoader;

public class WinCutscene : MonoBehaviour
{
  private static WinCutscene _instance;
  public static WinCutscene Instance
  {
    get
    {
      return _instance;
    }
  }

  [Header("Read-only"), Space(10)]
  [SerializeField]
  private Animator anim;

  [Header("References"), Space(10)]
  [SerializeField]
  private Button btnSkip;
  [SerializeField]
  private Image imgCutscene;

  private System.Action cutsceneCallback;

  /// <summary>
  /// Each new instance overwrites the static reference instead of destroying itself.
  /// </summary>
  private void Awake()
  {
    _instance = this;
    anim = GetComponent<Animator>();
  }
  private void OnDestroy()
  {
    _instance = null;
  }

  public void ShowCutscene(int worldId, System.Action cutsceneCallback)
  {
    StartCoroutine(ShowCutsceneRoutine(worldId));
    this.cutsceneCallback = cutsceneCallback;
  }

  private IEnumerator ShowCutsceneRoutine(int worldId)
  {
    anim.Play("Primary");

    // Example: worldId 3 loads the asset "win_cs_3" from "gameplay/cutscenes"; the sprite is
    // assigned only after req.loadRoutine finishes.
    AssetLoadRequest<Sprite> req = AssetLoader.Instance.LoadAsset<Sprite>("gameplay/cutscenes", string.Format("win_cs_{0}", worldId));
    yield return req.loadRoutine;
    imgCutscene.sprite = req.loadedAsset;

    anim.Play("CutscenePrime");
  }

  public void CutsceneDone()
  {
    // Each call adds one more listener, and every listener reads cutsceneCallback at click time,
    // so the latest stored callback runs once per added listener.
    btnSkip.onClick.AddListener(() =>
    {
      if (cutsceneCallback != null)
      {
        cutsceneCallback();
      }
    });

    btnSkip.gameObject.SetActive(true);
  }
}
