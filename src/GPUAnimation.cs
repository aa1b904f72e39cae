using UnityEngine;

/*
    Component used for the animation of cards on their position (via sine oscillation).
*/
public class GPUAnimation : MovementBase
{
    public float animationSpeed;
    float startPos;
    GameObject gameManager;

    protected override void Start()
    {
        base.Start();
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        // The bob is centred on the height the card has at start.
        startPos = gameObject.transform.position.y;
    }

    protected override void Update()
    {
        // When moving, the base sets the position first; y is then replaced by the bob.
        base.Update();

        // Amplitude is 0.05 units and the period is 2π/animationSpeed seconds, e.g. speed 2 gives
        // about 3.14 s.
        gameObject.transform.position = new Vector3(
            gameObject.transform.position.x,
            startPos + 0.05f * Mathf.Sin(animationSpeed * Time.time),
            gameObject.transform.position.z
        );
    }

    // Detect collisions between the GameObjects with Collider2D component
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only the player collects a card; each collection raises cardsCollected by one.
        if (collider.tag == "Player")
        {
            gameObject.SetActive(false);            // * hide this card
            gameManager.GetComponent<Manager>().AddCard();
        }
    }

}
