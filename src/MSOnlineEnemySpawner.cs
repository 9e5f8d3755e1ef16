/*
 * Paces an online round's hazards from the server. Each frame it derives a bullet count from round
 * time and the number of live planes and sends it every 0.5 s, runs a burst of laser RPCs every 5
 * s with seeds from its own seeded random, and network-instantiates weapon loot every 5 s.
 * Bullets, lasers and coins are made locally by ObjectsGenerator and CoinsGenerator on each
 * player, which Start enables and seeds with one shared value. A new instance destroys the
 * previous one's GameObject in Awake, and non-dedicated peers turn on the coin maker once
 * enableCoinMakerTime passes.
 */
using UnityEngine;

/// <summary>
/// Online敵人產生器.
/// 敵人產生器在伺服器端產生，但實際運作是由各Client執行，隨著移動速度
/// 負責決定連發性微粒子是否運作.
/// </summary>
public class MSOnlineEnemySpawner : MonoBehaviour
{
    /// <summary>
    /// 說明:遊戲實際最大召喚量為40，故減去常態負荷比例為20的40%，在依照數量比率減少
    /// If 1P以上in game. 實際最大召喚量為48，故減去常態負荷比例為16的30%
    /// If 2P以上in game. 實際最大召喚量為56，故減去常態負荷比例為12的20%
    /// If 3P以上in game. 實際最大召喚量為64，故減去常態負荷比例為8的10%
    /// If 4P以上 in game. 實際最大召喚量為64，故減去常態負荷比例為0
    /// 警告:警戒產生時間'BULLET_GENERATE_INTERVAL'不要小於，小於此數容易使密度過高無效率
    /// </summary>
    private readonly int MAX_BULLET_NUM = 100;		//策劃的設定量 ,<70 最大121， <65 最大 109
    /// <summary>
    /// Subtracted from MAX_BULLET_NUM; SetBullets lowers it as the round goes on, so 90 yields 10
    /// bullets and 0 yields 100, before player scaling.
    /// </summary>
    [SerializeField]
    private int bulletNumOffset = 90;

    public GameObject coinMaker;

    //--------------------------------
    #region RPC OBJECT

    #region bullet
    private const float BULLET_GENERATE_INTERVAL = 0.5f;		//monster方法執行間距，希望玩家感受到的等待時間
    private float nextBulletEventTime;							//防止過度執行方法,以及間距等待時間
    #endregion

    #region LASER
    /// <summary>
    ///目前雖然因為被動產生，所以該數值無意義，但該數值為考量多人產生分配，若需要此功能時，可以設定的數值。
    /// </summary>
    private int laserCountVar = 12;						//laser generate count per call ,目前被動的

    private readonly int MAX_LASER_NUM = 30;                 //數量可設定成客戶端的總和數目: 客戶端總和數im * GENERATION_size ,Cale. laser!
    private readonly int LASER_INC = 3;						//Laser 呼叫缺少量

    /// <summary>
    /// Drops by LASER_INC after each burst, so bursts grow 5, 8, 11 and so on up to 30 lasers,
    /// before player scaling.
    /// </summary>
    private int laserNumFix = 25;
    private const float LASER_GENERATE_INTERVAL = 5f;		//Laser新增間隔時間，會再玩家會體感的
    private const float LASER_START_DELAY = 1f;             //Laser第一次開始時間延遲最大
    private const float LASER_INTERVAL = 0.02f;			//Laser在一連續環生成的粒子時間
    private float _nextLaserEventTime;					// 控制laser產生時間間隔

    private System.Random _myLaserRandom;
    private int _laserSeed;

    /// <summary>
    /// 最好的是可以跟隨每關的時間變化做調整
    /// </summary>
    private const float GENERATE_INTERVAL = 7f;
    private float eventIntervalVar = 7;
    private float nextEventTime;
    #endregion

    #region Fever
    private float enableCoinMakerTime;
    #endregion

    #region Loot
    private const float WEAPON_LOOT_INTERVAL = 5f;
    [SerializeField]
    private GameObject weaponLootPrefab;
    private float nextWeaponLootTime;
    #endregion

    #endregion

    #region Game State
    public static MSOnlinePlane lastWinner;
    private static float startTime;
    private static float endTime;
    private bool _isInEndGameMenu;
    private int _roundsPlayed;
    [SerializeField]
    private bool _debugMode;
    private int _lanGameRounds = 3;
    #endregion

    #region singelton
    private static MSOnlineEnemySpawner _instance = null;

    /// <summary>
    /// Any newer spawner replaces the older and destroys its GameObject, so AddCoinMaker targets
    /// the latest one.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
        _instance = this;
    }
    #endregion
    void Start()
    {
        // First bullet count after 1.2 s, first lasers after 1 s, first loot after 3.5 s.
        nextBulletEventTime = Time.time + 1.2f;
        _nextLaserEventTime = Time.time + LASER_START_DELAY;

        // The seed comes from Unity's Random and drives a System.Random that only the server's
        // laser loop uses.
        _laserSeed = Random.Range(0, 1000);
        _myLaserRandom = new System.Random(_laserSeed);

        nextEventTime = Time.time + GENERATE_INTERVAL;
        nextWeaponLootTime = Time.time + (3.5f);
        myRandom = new System.Random();

		//multiple ship supporting
		if (Network.isServer)
		{
			// One seed goes to every player so all local generators start from the same sequence.
			GetComponent<NetworkView>().RPC("RPCEnableBulletLocalGeneration", players,
								Random.Range(1,1000) );		//Server to ALL Client.	
		}

        // A lone client gets its coin maker after five seconds; otherwise enableCoinMakerTime
        // stays 0 and the coin maker can turn on at the first Update.
        if (MSOnlinePlane.allPlanes.Count == 1 && !Network.isServer)
        {
            enableCoinMakerTime = Time.time + 5.0f;
        }
    }

	#region SET PERFORMANCE OF BULLETS
	private System.Random myRandom;

     void Update()
     {
        //--------------------------------------------------------------
        if (Network.isServer)
        {
            SetBullets();

            // At round time 32 s the offset is 30, giving 70 bullets; with three live planes that
            // becomes (int)(70*0.8) = 56.
            int bulletNumVar = MAX_BULLET_NUM - bulletNumOffset;
            int laserNumVar = MAX_LASER_NUM - laserNumFix;

            // One plane, or more than four, keeps the full counts and the previous event interval.
            switch (MSOnlinePlane.PlaneAliveNum)
            {
                case 1:
                    //For SURVIVAL 1P
                    break;
                case 2:
                    bulletNumVar = (int)(bulletNumVar * 0.9);
                    laserNumVar = (int)(laserNumVar * 0.9);
                    eventIntervalVar = 7f;
                    break;
                case 3:
                    bulletNumVar = (int)(bulletNumVar * 0.8);
                    laserNumVar = (int)(laserNumVar * 0.8);
                    eventIntervalVar = 12f;
                    break;
                case 4:
                    bulletNumVar = (int)(bulletNumVar * 0.7);
                    laserNumVar = (int)(laserNumVar * 0.7);
                    eventIntervalVar = 18f;
                    break;
                default:
                    break;
            }

            if (Time.time > nextBulletEventTime)
            {
                GetComponent<NetworkView>().RPC("RPCSetlocalBulletNum",
                           players,
                           bulletNumVar);

                // The count is resent every half second whether or not it changed.
                nextBulletEventTime = Time.time + BULLET_GENERATE_INTERVAL;
            }
            //for Level expand
            if (Time.time > _nextLaserEventTime)
            {
                GenerateLasers(laserNumVar);
                // Clamping at zero keeps the burst at most MAX_LASER_NUM; an offset of 1 becomes
                // 0, not -2.
                laserNumFix = Mathf.Clamp(laserNumFix - LASER_INC, 0, laserNumFix);
                _nextLaserEventTime = Time.time + (LASER_GENERATE_INTERVAL );
            }

            if (Time.time > nextWeaponLootTime)
            {

                weaponLootGO = Network.Instantiate(
                    weaponLootPrefab,
                    CoinsGenerator.GetCoinSpawnPos(),
                    Quaternion.identity,
                    0) as GameObject;

                // Advances from the previous due time, so loot lands at 3.5 s, 8.5 s, 13.5 s and
                // so on; weaponLootGO keeps only the newest.
                nextWeaponLootTime = nextWeaponLootTime + WEAPON_LOOT_INTERVAL;
            }
        }
        //--------------------------------------------------------------
        if (DedicateServer.instance == null && Time.time > enableCoinMakerTime)
        {
            if (!coinMaker.gameObject.activeSelf)
            {
                coinMaker.gameObject.SetActive(true);
            }
        }
     }
		

    /// <summary>
    /// The offset falls in steps from 90 as round time passes, reaching 0 after 60 s; it uses
    /// the round time of the manager running the round.
    /// </summary>
    private void SetBullets()
    {
        // At 5 s or less the offset keeps its current value, 90 unless set in the inspector; round
        // time 12 gives 70, i.e. 30 bullets before scaling.
        if (Network.isServer)
        {
            if (roundTime > 70)
            {
                bulletNumOffset = 0;
            }
            else if (roundTime > 60)
            {
                bulletNumOffset = 0;
            }
            else if (roundTime > 55)
            {
                bulletNumOffset = 10;
            }
            else if (roundTime > 50)
            {
                bulletNumOffset = 10;
            }
            else if (roundTime > 45)
            {
                bulletNumOffset = 20;
            }
            else if (roundTime > 40)
            {
                bulletNumOffset = 20;
            }
            else if (roundTime > 35)
            {
                bulletNumOffset = 30;
            }
            else if (roundTime > 30)
            {
                bulletNumOffset = 30;
            }
            else if (roundTime > 25)
            {
                bulletNumOffset = 40;
            }
            else if (roundTime > 20)
            {
                bulletNumOffset = 50;
            }
            else if (roundTime > 15)
            {
                bulletNumOffset = 60;
            }
            else if (roundTime > 10)
            {
                bulletNumOffset = 70;
            }
            else if (roundTime > 5)
            {
                bulletNumOffset = 80;
            }
        }
    }
    #endregion

    /// <summary>
    /// Every player generates the hazards, a hosting one too; a dedicated server has no player.
    /// </summary>
    private static RPCMode players
    {
        get { return DedicateServer.instance != null ? RPCMode.Others : RPCMode.All; }
    }

    private static float roundTime
    {
        get
        {
            // Prefers DSGameManager, then MSGameManager, falling back to QOGameManager's static
            // clock.
            return DSGameManager.instance != null ? DSGameManager.gameTime
                : MSGameManager.instance != null ? MSGameManager.gameTime : QOGameManager.gameTime;
        }
    }

    #region GENERATE LASERS
    public void GenerateLasers(int genNum)
    {
        StartCoroutine(GenerateLaserCoroutine(genNum));
    }

    public System.Collections.IEnumerator GenerateLaserCoroutine(int genNum)
    {
        for (int i = 0; i < genNum; i++)
        {
            // One seed per laser, sent 0.02 s apart, so a 30-laser burst spans about 0.6 s.
            int randomSeed = _myLaserRandom.Next();
            GetComponent<NetworkView>().RPC("RPCOnlineBrustGenerate", players, randomSeed);
            yield return new WaitForSeconds(LASER_INTERVAL);
        }
       
    }
    #endregion 

    #region Generate Coins & Events
    //====Coin Generate
    public static void AddCoinMaker()
    {
        if (_instance != null)
        {
            // Each call adds another CoinMaker component; before any spawner exists nothing
            // happens.
            _instance.gameObject.AddComponent<CoinMaker>();
        }
    }
    #endregion

    private GameObject weaponLootGO;

    public void DestroyWeaponLoot()
    {
        if(Network.isServer && weaponLootGO != null)
        {
            // Acts only on the server and only on the most recently spawned loot.
            weaponLootGO.GetComponent<OnlineLootBase>().DestorySelf();
        }
    }

    #region RPC METHODs

    #region Set Performance
    [RPC]
    private void RPCEnableBulletLocalGeneration(int seed)
    {
        // Turns on local bullet generation and seeds the object and coin generators with the same
        // value.
        ObjectsGenerator.instance.enablelocalBulletGen = true;
        //2015-5-15:Implement ObjectsGenerator random seed locallly.Do not use Network.Random()
        ObjectsGenerator.instance.SetRandom(seed);
        CoinsGenerator.SetRandom(seed);
    }

    [RPC]
    private void RPCSetlocalBulletNum(int n)
    {
        ObjectsGenerator.instance.totalBulletNum = n;
    }
    #endregion

    
    #region Create Objects
    //To client side

    [RPC]
    private void RPCOnlineBrustGenerate(int seed)
    {
        // Spawns one laser from the seed; the server's burst loop sends this once per laser.
        ObjectsGenerator.instance.OnlineSpawnLaserBurst(seed, 1);
    }


    [RPC]
    private void RPCOnlineGenerateEvent(int eventId)
    {
        ObjectsGenerator.instance.PlayEventAnimation(eventId);
    }

    [RPC]
	private void RPCSetBullet( int bulletNumOffSet, float multiplier)
    {
        ObjectsGenerator.instance.bulletNumOffset = bulletNumOffSet;
        ObjectsGenerator.instance.bulletSpeedMultiplier = multiplier;
    }

    #endregion

    #endregion
}
