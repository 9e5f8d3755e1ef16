/*
 * Plays the blink clip once game time passes 2, as long as the primary mouse button is up and the
 * clip is not already playing.
 */
using UnityEngine;

public class blink : MonoBehaviour
{
    Animation _anim;
    public SpriteRenderer sr;

    private void Awake()
    {
        _anim = GetComponent<Animation>();
        // Layer 2 lets blink play over lower-layer clips on the same Animation.
        _anim["blink"].layer = 2;
    }

    private void FixedUpdate()
    {
        if (GameManager.gameTime > 2 && !Input.GetMouseButton(0) && !_anim.IsPlaying("blink"))
            _anim.Play("blink");
    }
}
