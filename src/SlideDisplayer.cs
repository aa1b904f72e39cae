/*
 * Plays a slide sequence using two child SpriteRenderers. Child 0 shows the current image while
 * child 1 fades the next one in over fadeInRate; SwapDrawers then copies that image to child 0 and
 * loads the following one into child 1. Each slide stays for stayRate seconds before the next
 * fade. Init sets the count and the starting state. After the last slide in certain scenes,
 * isFinished is set; a key press then fades child 0 out, marks finalFadeOut and finally
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SlideDisplayer : MonoBehaviour
{
    [SerializeField] public Sprite[] images;
    public float fadeInRate = 0.5f;
    public float stayRate = 1f;
    /// <summary>
    /// Number of images, set by Init.
    /// </summary>
    int cnt;

    /// <summary>
    /// Index of the next image to copy into child 0.
    /// </summary>
    private int displayingNow = 1;

    private bool isDrawing;

    private float startedDrawingAt;

    private float startedWaitingAt;

    public bool isFinished = false;

    public bool finalFadeOut = false;

    private float startedFinalFadeOutAt;

    private void SetSprite(int drawerIdx, int spriteIdx) {
        gameObject.transform.GetChild(drawerIdx).GetComponent<SpriteRenderer>().sprite = images[spriteIdx];
    }
    private void SetAlpha(int drawerIdx, float alpha) {
        // Color takes 0 to 1 values, so full white shows the image unchanged; only alpha changes.
        gameObject.transform.GetChild(drawerIdx).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
    }

    /// <summary>
    /// If instantFirst, image 0 is put in child 0 at its existing alpha, image 1 waits invisibly in
    /// child 1, and waiting comes first. Otherwise both drawers hold image 0 at alpha 0 and drawing
    /// starts, so image 0 fades in and SwapDrawers then preloads image 1.
    /// </summary>
    public void Init(bool instantFirst) {
        cnt = images.Length;
        startedDrawingAt = Time.time;
        startedWaitingAt = Time.time;
        if (instantFirst) {
            displayingNow = 1;
            SetSprite(0, 0);
            SetSprite(1, 1);
            SetAlpha(1, 0f);
            isDrawing = false;
        } else {
            isDrawing = true;
            displayingNow = 0;
            SetSprite(0, 0);
            SetAlpha(0, 0f);
            SetSprite(1, 0);
            SetAlpha(1, 0f);
        }
    }

    /// <summary>
    /// With three images and instantFirst: the first call shows image 1 and preloads image 2; the
    /// second shows image 2 and makes displayingNow 3. After that, calls return early and the last
    /// image stays.
    /// </summary>
    private void SwapDrawers()
    {   
        if (displayingNow >= cnt) {
            return;
        }
        SetSprite(0, displayingNow);
        SetAlpha(0, 1f);
        SetAlpha(1, 0f);
        displayingNow += 1;
        if (displayingNow < cnt) {
            SetSprite(1, displayingNow);
        } else if ((gameObject.tag == "IntroDisplayer" && SceneManager.GetActiveScene().buildIndex < 4) || gameObject.tag == "OutroDisplayer" && SceneManager.GetActiveScene().buildIndex < 3) {
            isFinished = true;
            SetAlpha(0, 1f);
            gameObject.transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isFinished && !finalFadeOut && Input.anyKeyDown) {
            finalFadeOut = true;
            startedFinalFadeOutAt = Time.time;
        }

        if (finalFadeOut) {
            if (Time.time - startedFinalFadeOutAt < fadeInRate) {
                // Alpha falls from 1 to 0 over fadeInRate; halfway through it is 0.5.
                SetAlpha(0, 1f - (Time.time - startedFinalFadeOutAt) / fadeInRate);
            } else {
                // Deactivating stops Update and hides the object from tag lookups.
                gameObject.SetActive(false);
            }
            return;
        }

        if (isDrawing) {
            if (Time.time - startedDrawingAt < fadeInRate) {
                float newAlpha = (Time.time - startedDrawingAt) / fadeInRate;
                SetAlpha(1, newAlpha);
            } else {
                SwapDrawers();
                startedWaitingAt = Time.time;
                isDrawing = false;
            }
                return;
        }

        // After stayRate seconds on a slide, the next fade begins.
        if (Time.time - startedWaitingAt > stayRate) {
            startedDrawingAt = Time.time;
            isDrawing = true;
        }
    }
}
