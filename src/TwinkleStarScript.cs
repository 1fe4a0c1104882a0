/*
 * Plays the twinkle-star frames forward then backward, one frame per animSpeed seconds, and turns
 * the object off once it steps back past frame 0; each enable picks a fresh random tint from white
 * or two gold shades.
 */
using UnityEngine;

public class TwinkleStarScript : MonoBehaviour {
    SpriteRenderer sr;
    Sprite[] sprite;

    float lifeTimer;

    int spriteId;
    int spriteAdd;

    public float animSpeed = 0.15f;

    void Awake () {
        spriteAdd = 1;
        lifeTimer = 0f;
        spriteId = 0;

        sr = GetComponent<SpriteRenderer>();
        sprite = Resources.LoadAll<Sprite>(GameState.spritesPath + "twinkle-star");

        float v = Random.value;
        sr.color = v > 0.33f ? (v > 0.66f ? Color.white : GameState.goldDarkColor) : GameState.goldLightColor;
        sr.sprite = sprite[spriteId];
    }

    void OnEnable () {
        float v = Random.value;
        sr.color = v > 0.33f ? (v > 0.66f ? Color.white : GameState.goldDarkColor) : GameState.goldLightColor;
    }

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        lifeTimer += Time.deltaTime;

        if(lifeTimer > animSpeed) {
            spriteId += spriteAdd;

            // Past the last frame it steps back to the second-to-last, so the end frame isn't
            // shown twice; with 4 frames, id 4 becomes 2.
            if(spriteId >= sprite.Length) {
                spriteId -= 2;
                spriteAdd = -1;
            }
            else if(spriteId < 0) {
                spriteId = 0;
                spriteAdd = 1;
                gameObject.SetActive(false);
            }

            sr.sprite = sprite[spriteId];
            
            // Subtracting rather than zeroing keeps the leftover time, so frame timing doesn't
            // drift.
            lifeTimer -= animSpeed;
        }
    }
}
