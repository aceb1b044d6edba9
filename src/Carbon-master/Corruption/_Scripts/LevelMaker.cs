/*
 * Builds a randomized side-scrolling level the same way on the server and every client. On the
 * server, Start runs DetermineLevel, which picks distinct prefab indices for each tier plus one
 * boss index. It stores them in synchronized lists and fields, then raises readyToSpawn. Every
 * peer's Update waits for that flag and then calls MakeLevel once. MakeLevel instantiates the
 * chosen rooms locally in a fixed order along the x axis, with shops between the later tiers and
 * the boss last, and registers each piece as a camera spot. The loading screen is switched on in
 * Start and off when building ends.
 */
using Mirror;
using UnityEngine;
using System.Collections.Generic;

public class LevelMaker : NetworkBehaviour
{
  /// <summary>
  /// Scene-wide handle. Awake keeps the newest instance, so other scripts reach whichever
  /// LevelMaker woke last.
  /// </summary>
  public static LevelMaker instance;

  [SerializeField] private GameObject shopZone;
  /// <summary>
  /// Horizontal distance between consecutive pieces. With the defaults, the first room sits at
  /// x=180, the next at 300, and so on, because MakeLevel advances xZone by this step after every
  /// placement.
  /// </summary>
  [SerializeField] private int incrementPerZone = 120;
  [SerializeField] private int height = -1;
  [SerializeField] private int xZone = 180;

  /// <summary>
  /// Prefab pools. The matching *Choice list holds indices into these lists, so the order of each
  /// pool must be the same on every peer.
  /// </summary>
  [SerializeField] private List<GameObject> tier0First;
  [SerializeField] private List<GameObject> tier0Second;
  [SerializeField] private List<GameObject> tier0Third;
  [SerializeField] private List<GameObject> tier1;
  [SerializeField] private List<GameObject> tier2;
  [SerializeField] private List<GameObject> tier3;
  [SerializeField] private List<GameObject> boss;

  public string victoryLine = "Victory!!";

  /// <summary>
  /// The number of rooms taken from each pool. A count must not exceed its pool's size, because
  /// DetermineLevel removes one index per pick and would index an empty list.
  /// </summary>
  [SerializeField] private int tier0FirstCount = 1;
  [SerializeField] private int tier0SecondCount = 1;
  [SerializeField] private int tier0ThirdCount = 1;
  [SerializeField] private int tier1Count = 5;
  [SerializeField] private int tier2Count = 5;
  [SerializeField] private int tier3Count = 5;

  /// <summary>
  /// Set by the server once every pick is stored. Clients see it through synchronization, and it is
  /// the only trigger for building the level.
  /// </summary>
  [SyncVar] public bool readyToSpawn;
  [SyncVar] private int bossChoice;
  /// <summary>
  /// Not synchronized: each peer tracks for itself whether it has already built its own copy of the
  /// level.
  /// </summary>
  private bool spawned = false;

  /// <summary>
  /// Synchronized per-tier picks, filled only on the server and read by MakeLevel on every peer.
  /// </summary>
  private SyncListInt tier0FirstChoice = new SyncListInt();
  private SyncListInt tier0SecondChoice = new SyncListInt();
  private SyncListInt tier0ThirdChoice = new SyncListInt();
  private SyncListInt tier1Choice = new SyncListInt();
  private SyncListInt tier2Choice = new SyncListInt();
  private SyncListInt tier3Choice = new SyncListInt();

  private void Awake() {
    if(instance != null)
    {
      // A second LevelMaker destroys the earlier one's whole GameObject and takes over the static
      // handle.
      if(instance != this)
      {
        Destroy(instance.gameObject);
        instance = this;
        Debug.LogError("level maker already in scene");
      }
    }
    else
    {
      instance = this;
    }
  }

  void Start()
  {
    if(SceneLoader.instance != null)
    {
      SceneLoader.instance.LoadingScreenOn();
    }
    else
    {
      Debug.LogError("Loading Screen Missing");
    }

    // Only the server rolls the random layout, so all peers share one set of choices instead of
    // each rolling its own.
    if(isServer)
    {
      DetermineLevel();
    }
  }

  public void BossKilled(){
    // Shows the GameOver panel under CheckMenus in its victory state, replaces its text with
    // victoryLine, and swaps the music for the "Victory" sound.
    GameObject temp = CheckMenus.instance.transform.Find("GameOver").gameObject;
    temp.GetComponent<GameOverUI>().victory = true;
    temp.SetActive(true);
    temp.transform.Find("GameOverText").GetComponent<UnityEngine.UI.Text>().text = victoryLine;
    AudioManager.instance.StopAllMusic();
    AudioManager.instance.PlaySound("Victory");
  }

  private void DetermineLevel()
  {
    List<int> tempTier0First = new List<int>(tier0First.Count);
    for (int j = 0; j < tier0First.Count; j++)
    {
      tempTier0First.Add(j);
    }
    // Sampling without replacement: a pick is removed from the temporary index list, so no room
    // repeats within a tier. For example, with pool [0,1,2], rng=1 picks 1, leaving [0,2] for the
    // next draw.
    for (int j = 0; j < tier0FirstCount; j++)
    {
      int rng = Random.Range(0, tempTier0First.Count);
      tier0FirstChoice.Add(tempTier0First[rng]);
      tempTier0First.RemoveAt(rng);
    }

    List<int> tempTier0Second = new List<int>(tier0Second.Count);
    for (int j = 0; j < tier0Second.Count; j++)
    {
      tempTier0Second.Add(j);
    }
    for (int j = 0; j < tier0SecondCount; j++)
    {
      int rng = Random.Range(0, tempTier0Second.Count);
      tier0SecondChoice.Add(tempTier0Second[rng]);
      tempTier0Second.RemoveAt(rng);
    }

    List<int> tempTier0Third = new List<int>(tier0Third.Count);
    for (int j = 0; j < tier0Third.Count; j++)
    {
      tempTier0Third.Add(j);
    }
    for (int j = 0; j < tier0ThirdCount; j++)
    {
      int rng = Random.Range(0, tempTier0Third.Count);
      tier0ThirdChoice.Add(tempTier0Third[rng]);
      tempTier0Third.RemoveAt(rng);
    }

    List<int> tempTier1 = new List<int>(tier1.Count);
    for (int j = 0; j < tier1.Count; j++)
    {
      tempTier1.Add(j);
    }
    for (int j = 0; j < tier1Count; j++)
    {
      int rng = Random.Range(0, tempTier1.Count);
      tier1Choice.Add(tempTier1[rng]);
      tempTier1.RemoveAt(rng);
    }

    List<int> tempTier2 = new List<int>(tier2.Count);
    for (int j = 0; j < tier2.Count; j++)
    {
      tempTier2.Add(j);
    }
    for (int j = 0; j < tier2Count; j++)
    {
      int rng = Random.Range(0, tempTier2.Count);
      tier2Choice.Add(tempTier2[rng]);
      tempTier2.RemoveAt(rng);
    }

    List<int> tempTier3 = new List<int>(tier3.Count);
    for (int j = 0; j < tier3.Count; j++)
    {
      tempTier3.Add(j);
    }
    for (int j = 0; j < tier3Count; j++)
    {
      int rng = Random.Range(0, tempTier3.Count);
      tier3Choice.Add(tempTier3[rng]);
      tempTier3.RemoveAt(rng);
    }

    // The integer Random.Range excludes its upper bound, so this yields a valid boss index as long
    // as the boss list is not empty.
    bossChoice = Random.Range(0, boss.Count);
    readyToSpawn = true;
  }

  private void MakeLevel()
  {
    PublicCamera temp = PublicCamera.instance;
    // The order of placement is the route of the level. With the default counts and spacing, the
    // rooms take up x=180 to 1020, then come shop 1140, tier2 1260–1740, shop 1860, tier3
    // 1980–2460, shop 2580 and the boss at 2700.
    for (int i = 0; i < tier0FirstCount; i++)
    {
      GameObject room = Instantiate(tier0First[tier0FirstChoice[i]],
      new Vector3(xZone, height, 0), transform.rotation);
      temp.cameraSpots.Add(room.transform);
      xZone += incrementPerZone;
    }
    for (int i = 0; i < tier0SecondCount; i++)
    {
      GameObject room = Instantiate(tier0Second[tier0SecondChoice[i]],
      new Vector3(xZone, height, 0), transform.rotation);
      temp.cameraSpots.Add(room.transform);
      xZone += incrementPerZone;
    }
    for (int i = 0; i < tier0ThirdCount; i++)
    {
      GameObject room = Instantiate(tier0Third[tier0ThirdChoice[i]],
      new Vector3(xZone, height, 0), transform.rotation);
      temp.cameraSpots.Add(room.transform);
      xZone += incrementPerZone;
    }
    for (int i = 0; i < tier1Count; i++)
    {
      GameObject room = Instantiate(tier1[tier1Choice[i]],
      new Vector3(xZone, height, 0), transform.rotation);
      temp.cameraSpots.Add(room.transform);
      xZone += incrementPerZone;
    }

    // shop zone
    GameObject shop = Instantiate(shopZone, new Vector3(xZone, height, 0), transform.rotation);
    temp.cameraSpots.Add(shop.transform);
    xZone += incrementPerZone;

    for (int i = 0; i < tier2Count; i++)
    {
      GameObject room = Instantiate(tier2[tier2Choice[i]],
      new Vector3(xZone, height, 0), transform.rotation);
      temp.cameraSpots.Add(room.transform);
      xZone += incrementPerZone;
    }

    // shop zone
    GameObject shop2 = Instantiate(shopZone, new Vector3(xZone, height, 0), transform.rotation);
    temp.cameraSpots.Add(shop2.transform);
    xZone += incrementPerZone;

    for (int i = 0; i < tier3Count; i++)
    {
      GameObject room = Instantiate(tier3[tier3Choice[i]],
      new Vector3(xZone, height, 0), transform.rotation);
      temp.cameraSpots.Add(room.transform);
      xZone += incrementPerZone;
    }

    // shop zone
    GameObject shop3 = Instantiate(shopZone, new Vector3(xZone, height, 0), transform.rotation);
    temp.cameraSpots.Add(shop3.transform);
    xZone += incrementPerZone;

    //boss zone
    GameObject bossSpot = Instantiate(boss[bossChoice], new Vector3(xZone, height, 0), transform.rotation);
    temp.cameraSpots.Add(bossSpot.transform);
    xZone += incrementPerZone;

    // The loading screen comes off only after every piece, including the boss, has been
    // instantiated.
    if(SceneLoader.instance != null)
    {
      SceneLoader.instance.LoadingScreenOff();
    }
  }

  void Update()
  {
    // Update runs on every peer. The spawned flag makes MakeLevel run once, since it also moves
    // xZone forward as it goes.
    if(!spawned && readyToSpawn){
      MakeLevel();
      spawned = true;
    }
  }
}
