/*
 * Keeps the count of collected cards and restyles the level to match it. Start finds the player
 * and camera, applies the sprites for the current count, starts an intro slide display when one is
 * tagged in the scene, and plays the camera's audio. GPUAnimation calls AddCard when the player
 * touches a card. That raises the count and starts a blink, which Update advances every frame: a
 * black overlay fades in and out, and updateTextures swaps the sprites while the screen is
 * darkest. MusicManager reads cardsCollected to pick its ambient track.
 */
using UnityEngine;


using System;


/*
    Class that serves as a single state holder.
    It holds state about what card is currently active and performs associated updates.
    By updating a single state component, every scene is updated.
*/
public class Manager : MonoBehaviour
{
    public int cardsCollected;      // * 0 - original, 1-4
    public int TEMPtextureLevel;

    /// <summary>
    /// Length of one blink in seconds; the overlay is fully dark at half of it, 0.175 s in, which
    /// is when the sprites are swapped.
    /// </summary>
    float blinkDuration = 0.35f;

    // * inspector supplied textures
    [SerializeField]
    Sprite[] singleSprites;
    [SerializeField]
    Sprite[] tripleSprites;
    [SerializeField]
    Sprite[] spikesSprites;
    [SerializeField]
    Sprite[] enemySprites;
    [SerializeField]
    Sprite[] portalSpritesOuter;
    [SerializeField]
    Sprite[] portalSpritesInner;
    [SerializeField]
    Sprite[] exitPortalSpritesOuter;
    [SerializeField]
    Sprite[] exitPortalSpritesInner;
    [SerializeField]
    Sprite[] GPUSprites;
    [SerializeField]
    Sprite[] playerSprites;
    [SerializeField]
    Sprite[] backgroundSprites;

    public GameObject player;
    public GameObject camera;

    // * texture blinking state variables
    bool texturesUpdated;
    bool isBlinking;
    float blinkStartedAt;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        camera = GameObject.FindGameObjectWithTag("MainCamera");

        updateTextures();

        // Counting matches first keeps the lookup below from running when no intro object exists
        // in the scene.
        if (GameObject.FindGameObjectsWithTag("IntroDisplayer").Length != 0)
        {
            GameObject.FindGameObjectWithTag("IntroDisplayer").GetComponent<SlideDisplayer>().Init(true);
        }

        camera.GetComponent<AudioSource>().Play();
    }

    // Update is called once per frame
    void Update()
    {
        calculateBlink();
    }


    // sets the correct input texture selecting based on cardsCollected state
    private void setCorrectTexture(ref GameObject obj, ref Sprite[] sprites, int groupIdx)
    {
        // A group shows only once more cards than its index are collected, so with cardsCollected
        // 2 groups 0 and 1 are drawn and groups 2 to 4 get no sprite. Visible groups all use the
        // sprite at index cardsCollected - 1, so each array needs at least as many entries as the
        // highest count.
        if (cardsCollected > groupIdx)
        {
            obj.GetComponent<SpriteRenderer>().sprite = sprites[Mathf.Max(cardsCollected - 1, 0)];
        }
        else
        {
            obj.GetComponent<SpriteRenderer>().sprite = null;
        }
    }

    
    private void updateTextures()
    {
        // With no cards the player keeps the sprite it already has, since entry 0 of playerSprites
        // belongs to one card.
        if (cardsCollected > 0)
        {
            player.GetComponent<SpriteRenderer>().sprite = playerSprites[cardsCollected - 1];
        }

        // Each of the five tags must be present in the scene, because the loop reads the transform
        // of every group it finds.
        string[] groupTags = new string[5] { "Group1", "Group2", "Group3", "Group4", "Group5" };
        var cLvl = cardsCollected;

        for (int i = 0; i < groupTags.Length; i++)
        {
            var group = GameObject.FindGameObjectWithTag(groupTags[i]);
            for (int j = 0; j < group.transform.childCount; ++j)
            {
                var child = group.transform.GetChild(j).gameObject;
                // The name checks are independent, so a child whose name holds more than one
                // keyword is handled by each matching branch in turn.
                if (child.name.Contains("SingularBlock"))
                {
                    setCorrectTexture(ref child, ref singleSprites, i);
                }

                if (child.name.Contains("TripleBlock"))
                {
                    setCorrectTexture(ref child, ref tripleSprites, i);
                }

                if (child.name.Contains("Enemy"))
                {
                    setCorrectTexture(ref child, ref enemySprites, i);
                }

                if (child.name.Contains("Portal"))
                {
                    // Portal and exit objects keep their sprites on named children, and their
                    // particle children are switched on under the same rule as the sprites: only
                    // once the group is unlocked.
                    for (int k = 0; k < child.transform.childCount; ++k)
                    {
                        var child2 = child.transform.GetChild(k).gameObject;
                        if (child2.name.Contains("InnerPortal"))
                        {
                            setCorrectTexture(ref child2, ref portalSpritesInner, i);
                        }

                        if (child2.name.Contains("OuterPortal"))
                        {
                            setCorrectTexture(ref child2, ref portalSpritesOuter, i);
                        }

                        if (child2.name.Contains("Particle"))
                        {
                            if (cLvl > i)
                            {
                                child2.SetActive(true);
                            } else
                            {
                                child2.SetActive(false);
                            }
                        }
                    }
                }

                if (child.name.Contains("Exit"))
                {
                    for (int k = 0; k < child.transform.childCount; ++k)
                    {
                        var child2 = child.transform.GetChild(k).gameObject;
                        if (child2.name.Contains("InnerPortal"))
                        {
                            setCorrectTexture(ref child2, ref exitPortalSpritesInner, i);
                        }

                        if (child2.name.Contains("OuterPortal"))
                        {
                            setCorrectTexture(ref child2, ref exitPortalSpritesOuter, i);
                        }

                        if (child2.name.Contains("Particle"))
                        {
                            if (cLvl > i)
                            {
                                child2.SetActive(true);
                            }
                            else
                            {
                                child2.SetActive(false);
                            }
                        }
                    }
                }

                if (child.name.Contains("Spikes"))
                {
                    setCorrectTexture(ref child, ref spikesSprites, i);
                }
            }
        }

        // The frame, background and card sprites have no hidden state, so they use the current
        // level clamped at zero; counts 0 and 1 both pick entry 0.
        cLvl = Mathf.Max(cLvl - 1, 0);
        var border = GameObject.FindGameObjectWithTag("OuterFrame");
        for (int i = 0; i < border.transform.childCount; ++i)
        {
            border.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = tripleSprites[cLvl];
        }

        var background = GameObject.FindGameObjectWithTag("BackgroundImage");
        background.GetComponent<SpriteRenderer>().sprite = backgroundSprites[cLvl];

        var gpus = GameObject.FindGameObjectsWithTag("GraphicsCard");
        foreach (var gpu in gpus)
        {
            gpu.GetComponent<SpriteRenderer>().sprite = GPUSprites[cLvl];
        }
    }

    private void calculateBlink()
    {
        float currTime = Time.time;
        // The blink runs for blinkDuration from blinkStartedAt; once it has ended, the overlay is
        // cleared, the swap is done if no frame reached the midpoint, and the flag is cleared.
        if (isBlinking && ((currTime - blinkStartedAt) < blinkDuration))
        {
            // cyclePercent runs from 0 to 1 over the blink. The swap happens on the first frame at
            // or past the midpoint, and only once per blink because texturesUpdated is set.
            float cyclePercent = (currTime - blinkStartedAt) / blinkDuration;
            if (!texturesUpdated && cyclePercent >= 0.5f)
            {
                texturesUpdated = true;
                updateTextures();
            }

            // sin(pi * p) gives the overlay alpha: 0 at the start, 1 at p = 0.5 and back to 0 at
            // the end; p = 0.25 gives about 0.71. The overlay is this object's first child and
            // needs a SpriteRenderer.
            float percent = Mathf.Sin(cyclePercent * Mathf.PI);

            gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = 
                new Color(0, 0, 0, percent);
        }
        else
        {
            if (isBlinking)
            {
                if (!texturesUpdated)
                {
                    texturesUpdated = true;
                    updateTextures();
                }
                gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color =
                    new Color(0, 0, 0, 0);
            }
            isBlinking = false;
        }
    }

    public void AddCard()
    {
        cardsCollected++;
        blink();
    }

    /// <summary>
    /// Calling this during a blink restarts the timer and clears texturesUpdated, so the textures
    /// are applied again at the new midpoint.
    /// </summary>
    public void blink()
    {
        texturesUpdated = false;
        isBlinking = true;
        blinkStartedAt = Time.time;
    }
}
