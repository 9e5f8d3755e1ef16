/*
 * Defines a selectable ship skin. Equipping it pushes its background, night-mode flag, death sound
 * and weapon prefabs into the shared game systems, then hides the ship. Reset later parents the
 * ship under the player, shows it and prepares a reusable explosion particle. DoDying plays that
 * explosion and leaves a permanent mark before hiding the ship, and Despawn destroys it. GetRating
 * scores how many optional assets the ship carries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceShip : MonoBehaviour 
{
    private const string PREFAB_EXPLOSION_FILE_LOCATON = "Prefabs/DefaultExplosionParticleEffect";

    [SerializeField]
    private SpriteRenderer _mySpriteRenderer = null;

    [SerializeField]
    private Animation _myAnim = null;

    [SerializeField]
    private Transform _bullet = null;

    [SerializeField]
    private Transform _laser = null;

    [SerializeField]
    private Transform _perm = null;

    [SerializeField]
    private GameObject _explosionPrefab = null;
    private ParticleSystem _explosionParticle = null;

    [SerializeField]
    private GameObject _backgroundGO = null;

    [SerializeField]
    private bool _nightmode = false;

    [SerializeField]
    private AudioClip _deathAudioClip = null;

    private Transform _myTF = null;
    private Transform _explosionTF = null;

    public void Equip() 
    {
        BackgroundChanger.ChangeBackground(_backgroundGO);

        // Raises the sorting order to at least 1 so the sprite draws above order-0 sprites in the
        // same layer.
        if (_mySpriteRenderer != null && _mySpriteRenderer.sortingOrder <= 0) {
            _mySpriteRenderer.sortingOrder = 1;
        }


        // When is TVOS client, we can NEVER use this tutorial since NetworkLobbyRoomPlayer doesn't not share the same UIShopsController
        if (UnityStandardAssets.Network.LobbyManager.isTVOSConnection == false) {
            UIShopsController.ToggleNightModeToggleButton(_nightmode);
        }

        // In the None and Tutorial states the ship is deactivated here. The activeSelf check below
        // then skips the coroutine, so no weapons or death sound get applied.
        if (StateManager.Compare(State.None) || StateManager.Compare(State.Tutorial)) {
            gameObject.SetActive(false);
        }

        PermenantGenerator.CleanPermPool();

        if (gameObject.activeSelf)
            this.StartCoroutine(EquipCoroutine());
    }

    private IEnumerator EquipCoroutine() {
        // Applies the audio and weapons one frame-end after Equip.
        yield return new WaitForEndOfFrame();

        AudioManager.ChangeDeathAudioClip(_deathAudioClip);

        EquipWeapons();

        if (StateManager.Compare(State.Shop)) {
            // In the shop, waits half a second before turning on demo mode.
            yield return new WaitForSeconds(0.5f);
            ObjectsGenerator.ToggleDemoMode(true);
        }

        // Without a player the ship is destroyed instead of being kept hidden for Reset.
        if (PlayerController.instance == null)
        {
            Destroy(gameObject);
            yield break;
        }

        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// A missing weapon clears the generator's slot, so the previous ship's weapon does not stay
    /// active.
    /// </summary>
    private void EquipWeapons()
    {
        if (_bullet != null)
        {
            ObjectsGenerator.instance.activeBullets = _bullet;
        }
        else
        {
            ObjectsGenerator.instance.activeBullets = null;
        }

        if (_laser != null)
        {
            ObjectsGenerator.instance.activeLaser = _laser;
        }
        else
        { 
            ObjectsGenerator.instance.activeLaser = null;
        }
    }

    public void Reset()
    {
        if (_myTF == null) {
            _myTF = transform;
        }

        // Requires PlayerController.instance to exist. The ship sits at the player's origin.
        _myTF.parent = PlayerController.instance.myTransform;

        _myTF.localPosition = Vector3.zero;

        // Without a sprite renderer the ship stays hidden and its explosion is not prepared.
        if (_mySpriteRenderer == null) {
            Debug.LogError("SpaceShip.Reset() " + this.name + "' _mySpriteRenderer was not referenced!");
            return;
        }

        gameObject.SetActive(true);
        SetExplosion();
    }

    public void SetExplosion() 
    {
        // The particle is created only once and reused on later calls. The default Resources
        // prefab is used when none is assigned.
        if (_explosionParticle == null)
        {
            if (_explosionPrefab == null) {
                GameObject explosionGO = (GameObject)Instantiate(Resources.Load(PREFAB_EXPLOSION_FILE_LOCATON));
                if (explosionGO == null) {
                    Debug.LogError("SpaceShip.Reset() cannot instantiate the file location " + PREFAB_EXPLOSION_FILE_LOCATON);
                    return;
                }
                _explosionParticle = explosionGO.GetComponent<ParticleSystem>();
            }
            else {
                GameObject explosionGO = GameObject.Instantiate(_explosionPrefab);
                _explosionParticle = explosionGO.GetComponent<ParticleSystem>();
            }
        }

        _explosionTF = _explosionParticle.transform;
        _explosionTF.parent = this.transform;
        _explosionTF.localPosition = Vector3.zero;
        // The explosion is parked on the ship at its origin and kept inactive until the ship dies.
        _explosionParticle.gameObject.SetActive(false);    
    }


    /// <summary>
    /// Weights: bullet 1, laser 2, explosion prefab 1, background 2, night mode 1, death audio 1,
    /// for a maximum of 8. For example, a bullet, a background and night mode give 4.
    /// </summary>
    public int GetRating()
    {
        int rating = 0;
        if (_bullet != null)
        {
            rating++;
        }
        if (_laser != null)
        {
            rating += 2;
        }
        if (_explosionPrefab != null)
        {
            rating++;
        }
        if (_backgroundGO != null)
        {
            rating += 2;
        }
        if (_nightmode)
        {
            rating++;
        }
        if (_deathAudioClip != null)
        {
            rating++;
        }
        
        return rating;
    }
    
    public void DoDying() 
    {
        if (_explosionParticle != null) {
            _explosionParticle.gameObject.SetActive(true);
        }

        PlayExpolosion();
        PlayPerm();

        gameObject.SetActive(false);
    }

    public void PlayDyingSound()
    {
        AudioManager.PlayDieSound(_deathAudioClip, true);
    }

    public void PlayExpolosion() 
    {
        if (_explosionParticle == null) {
            Debug.LogError("SpaceShip.DoDying() _explosionParticle was not referenced for " + this.name + ".");    
            return;        
        }

        // The particle is moved back to the ship's position before it is detached below.
        _explosionParticle.transform.SetParent(this.transform);
        _explosionParticle.transform.localPosition = Vector3.zero;
        _explosionParticle.gameObject.SetActive(true);
        _explosionParticle.Play();
        // By setting the exploFX's parent to nil, when the player gameobject gets disabled, it carrys over the _explosionParticle.
        _explosionParticle.transform.parent = null;
    }

    public void PlayPerm() 
    {
        if (_perm != null) {
            PermenantGenerator.CreatePerm(_perm, this.transform.position);
        }
    }

    public void EnableComboPart()
    {
        ShipCombo shipCombo = GetComponent<ShipCombo>();
        if (shipCombo != null) {
            shipCombo.EnableComboDisplay();
        }
    }

    public void Despawn()
    {
        // Puts the detached explosion back under the ship's transform, so destroying the ship
        // removes the explosion with it.
        if (_explosionTF != null) {
            _explosionTF.parent = _myTF;
            _explosionTF.localPosition = Vector3.zero;
        }
        Destroy(gameObject);
    }
}
