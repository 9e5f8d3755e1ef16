using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handling Boss level specific task.
/// </summary>
public class BossHandler : MonoBehaviour
{

    /// <summary>
    /// Center has no case in SetAnchor, so choosing it leaves the position and rotation unchanged.
    /// </summary>
    public enum BossAnchor
    { Top, Bottom, Right, Left, Center, TopRight, TopLeft, BottomRight, BottomLeft }

    #region Attributes
    [SerializeField]
    private Animation _bossAnim;

    private Transform _myTF;

    private Transform _offsetterTF;

    [SerializeField]
    private List<BossAnchor> _anchors = new List<BossAnchor>();

    [SerializeField]
    private Vector3 _offsetOverride = Vector3.zero;
    #endregion

    #region Methods

    /// <summary>
    ///  Play the _bossAnim
    /// </summary>
    public void PlayBossAnim()
    {
        if (_bossAnim == null)
        {
            Debug.Log("BossHandler.PlayBossAnim () is missing a reference for _bossAnim type<Animation>!");
            return;
        }

        SetRandomAnchor();

        _bossAnim.gameObject.SetActive(true);
        _bossAnim.Play();
    }

    /// <summary>
    /// toggle the _bossAnim object
    /// </summary>
    /// <param name="show"></param>
    public void ToggleAnimGO(bool show = true)
    {
        _bossAnim.gameObject.SetActive(show);
    }

    public void ResetAnim()
    {
        CleanUpAnim(_bossAnim);

        // Clean up the child anims
        Animation[] anims = _bossAnim.GetComponentsInChildren<Animation>(true);
        foreach (Animation anim in anims) CleanUpAnim(anim);
    }

    /// <summary>
    /// Clean up the animation components.
    /// </summary>
    private void CleanUpAnim(Animation anim)
    {
        // Reset anim state
        foreach (AnimationState state in anim)
        {
            state.enabled = true;
            state.weight = 1;
            state.normalizedTime = 0;
        }

        anim.Sample(); // Set to the desire sampling point.
        anim.Stop(); // Stop the animation play from specified normalized time.

        // Reset to iitial state.
        anim.gameObject.SetActive(false);
    }

    /// <summary>
    /// applt a new random anchor to the boss gameobject... 
    /// This will change the boss spawn location and rotation.
    /// </summary>
    private void SetRandomAnchor()
    {
        // With an empty list the boss keeps its current placement.
        if (_anchors.Count <= 0) return;

        // The int Random.Range excludes its maximum, so every anchor in the list can be picked.
        int index = Random.Range(0, _anchors.Count);
        SetAnchor(_anchors[index]);
    }

    /// <summary>
    /// just apply 1st anchor
    /// </summary>
    [ContextMenu("ApplyAnchor")]
    private void ApplyAnchor()
    {
        // This needs at least one anchor in the list, or it throws.
        SetAnchor(_anchors[0]);
    }

    /// <summary>
    /// SetAnchor the boss based on BossAnchor
    /// </summary>
    private void SetAnchor(BossAnchor anchor)
    {
        if (_myTF == null)
            _myTF = transform;

        if (_offsetterTF == null)
            _offsetterTF = _myTF.FindChild("Offsetter");

        Vector3 pos = _myTF.localPosition;
        // Viewport (0,0) and (1,1) give the world bottom-left and top-right corners. Edge anchors
        // set the other axis to 0, which is the world origin.
        Vector3 worldBotLeft = Camera.main.ViewportToWorldPoint(Vector2.zero);
        Vector3 worldTopRight = Camera.main.ViewportToWorldPoint(Vector2.one);


        switch (anchor)
        {
            case BossAnchor.Top:
                
                _myTF.position = new Vector3(0, worldTopRight.y, 0);
                _myTF.localEulerAngles = Vector3.zero;

                break;

            case BossAnchor.Bottom:
                
                _myTF.position = new Vector3(0, worldBotLeft.y, 0);
                _myTF.localEulerAngles = new Vector3(0, 0, 180);

                break;
                
            case BossAnchor.Right:
                
                _myTF.position = new Vector3(worldTopRight.x, 0, 0);
                _myTF.localEulerAngles = new Vector3(0, 0, -90);

                break;
                
            case BossAnchor.Left:
                
                _myTF.position = new Vector3(worldBotLeft.x, 0, 0);
                _myTF.localEulerAngles = new Vector3(0, 0, 90);

                break;
                
            case BossAnchor.TopRight:
                
                _myTF.position = new Vector3(worldTopRight.x, worldTopRight.y, 0);
                _myTF.localEulerAngles = Vector3.zero;

                break;
                
            case BossAnchor.TopLeft:
                
                _myTF.position = new Vector3(worldBotLeft.x, worldTopRight.y, 0);
                _myTF.localEulerAngles = new Vector3(0, 180, 0);

                break;

            case BossAnchor.BottomRight:
                
                _myTF.position = new Vector3(worldTopRight.x, worldBotLeft.y, 0);
                _myTF.localEulerAngles = new Vector3(0, 180, 180);

                break;

            case BossAnchor.BottomLeft:
                
                _myTF.position = new Vector3(worldBotLeft.x, worldBotLeft.y, 0);
                _myTF.localEulerAngles = new Vector3(0, 0, 180);

                break;

        }

        // Offset to anchor pos if there is override
        if (_offsetOverride != Vector3.zero)
        {
            // An override replaces the computed offset entirely, including the tablet adjustment
            // below.
            _offsetterTF.localPosition = _offsetOverride;
            return;
        }

        // ensure the girl can reach the box in tablet screen -------------------------
        pos = _myTF.localPosition;
        // A wider-than-tall visible world area counts as a tablet layout. Example: a local
        // position of (6, 4) puts the offsetter at world (3, -1).
        if (worldTopRight.x > worldTopRight.y)
        {
            pos.x *= 0.5f;
            pos.y *= -0.25f;
            _offsetterTF.position = pos;
        }
        else//keep the position back to the valid one for mobile. 
            _offsetterTF.position = Vector3.zero;
    }

    [ContextMenu("SetAsBoss")]
    private void SetAsBoss()
    {
        // This runs only in play mode, because ObjectsGenerator is used at runtime.
        if (!Application.isPlaying) return;

        ObjectsGenerator.SetSingleBoss(this);
    }
    #endregion
}
