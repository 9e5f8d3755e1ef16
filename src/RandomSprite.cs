/*
 * When the object is enabled, shows a random sprite from sr and, if flagged, applies a random z
 * rotation and a uniform scale.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    public Sprite[] sr;
    public bool randomRotate = true;
    public bool randomScale = true;

    void OnEnable()
    {
        if (sr.Length > 0)
        {
            GetComponent<SpriteRenderer>().sprite = sr[Random.Range(0, sr.Length)];
        }

        if(randomRotate)
        {
            transform.rotation = Quaternion.AngleAxis(Random.Range(0,360),Vector3.forward);
        }

        if (randomScale)
        {
            // Scale falls between 1 and 2; for example, Random.value 0.5 gives 1.5.
            transform.localScale = Vector3.one * (1f + Random.value * 1f);
        }
    }
}
