/*
 * Runs one dungeon level: spawns the player, builds the walkability grid and spawns enemy waves.
 * Awake sets the static Instance, places the player at the "spawnpoint" object and subscribes to
 * its HP, position and move events. Those events fill the static fields that enemies read, such as
 * playerPosition and playerMoveVector. Starting from the begin-wave dialog, generateEnemys creates
 * the current wave from StaticDb records and starts a once-per-second check. When no enemy is
 * left, that check records progress, advances currentWave and opens the end-wave dialog, whose
 * event calls generateEnemys again. The class also updates active interactors, collects rewards,
 * pauses time for the home base and opens the end-game dialog 0.8 s after the player dies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using dorveno;
using LevelObjects;
using dorveno.wboglobal;
using dorveno.Interactors;
using StaticData;

namespace dorveno {
public class game : MonoBehaviour {
    /// <summary>
    /// Set in Awake and returned by Instance.
    /// </summary>
    private static game mgame;

    public DestructibleEnvPoolObj m_destructablePoolPerf;
    private DestructibleEnvPoolObj m_poolInstance;

    public Action<int> OnChangeControlsMode;

    /// <summary>
    /// Overwritten in Awake from GData.selectedDungeonDBID.
    /// </summary>
    public static int dungeonID=2;
    /// <summary>
    /// Reset to 1 in Start and increased by oneSecondGameTimer after each cleared wave.
    /// </summary>
    public static int currentWave=1;//from 1
    
    /// <summary>
    /// Only public instance properties declared on the concrete type are copied, e.g. a
    /// BoxCollider's own properties but none inherited from Collider. "rect" and read-only
    /// properties are skipped.
    /// </summary>
    public static void CopyComponent(Component component, GameObject target){
        Type type = component.GetType();
        target.AddComponent(type);
        PropertyInfo[] pis = type.GetProperties (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        foreach (PropertyInfo pi in pis) {
            // Properties named "rect" and properties without a setter are skipped.
            if (pi.Name == "rect" || !pi.CanWrite)
                continue;
            pi.SetValue (target.GetComponent (type), pi.GetValue (component, null), null);
        }
    }

    public static game Instance
    {
        get {
            return mgame;
        }
    }
    public DestructibleEnvPoolObj DestructibleEnvPool
    {
        get
        {
            // Created from the prefab on first access. A destroyed instance also compares equal to
            // null in Unity, so a new one would be created.
            if(m_poolInstance == null)
            {
                m_poolInstance = Instantiate(Instance.m_destructablePoolPerf);
            }

            return m_poolInstance;
        }
    }

    public bool DestructibleEnvPoolObjReleased
    {
        get
        {
            // True until the pool is first requested, and again after its instance has been
            // destroyed.
            return m_poolInstance == null;
        }
    }

	/// <summary>
	/// Set by updateHP from the player's onChangeHP event.
	/// </summary>
	public static float playerHPprogress{get;set;}
    public static player mplayer;
    /// <summary>
    /// playerPosition, playerOnMapPosition and playerMoveVector are written only by the player
    /// event handlers updatePosition and updateMoveVector.
    /// </summary>
    public static Vector3 playerPosition {get;set;}
    public static Vector2 playerOnMapPosition {get;set;}
    public static Vector3 playerMoveVector{get;set;}

    //Canvas
	public GameObject dlgEndwave;
	public GameObject dlgBeginwave;
    public GameObject btnUpgrade;
    public GameObject btnUpgrade2;
    public GameObject dlgEndgame;
    public GameObject dlgHomebase;
   



	/// <summary>
	/// Totals collected for this game through AddReward, for example from enemy kills.
	/// </summary>
	public int reward_ingoldcube=0;
	public int reward_insilvercoin=0;

    /// <summary>
    /// Static, so it is reset in Awake when the scene loads.
    /// </summary>
    public static bool playerdie=false;

    private float endwindowdelay;

	public static UI.MiniMap.View miniMap{ get; set; }

	public static Canvas canvas { get; set; }

	public static Map map { get; set; }

    public UI.MiniMap.View MiniMap{
        get {
            return miniMap;
        }
    }

	public Map Map{
		get{ 
			return map;
		}
	}

    public Transform spawnpoint {get;set;}

    public List<enemy> currenemys{ get; private set; }
    public bonus[] currbonuses{ get; private set; }
    /// <summary>
    /// Not clamped: Lerp(7, 14, 0.5) gives 10.5, and a progress above 1 gives a value past fMax.
    /// </summary>
    public static float Lerp(float fMin, float fMax, float fProgress)
    {
        return fMin + (fMax - fMin) * fProgress;
    }
    private void generateEnemys(){



        // The list is created once and then cleared, so it holds only the enemies of the latest
        // wave.
        if(currenemys == null)
        currenemys = new List<enemy>();
		currenemys.Clear ();
        
        

        Transform t;
        enemy newenemy;
        int i = 0;
        
        foreach(KeyValuePair<long, waves> wave in StaticDb.Instance.waves)
        {
            // Every StaticDb wave record for this dungeon and wave number adds its own count of
            // tanks. i restarts at 0 for each record, so the log shows only the last record's
            // count.
            if( wave.Value.dungeonid.Value == dungeonID && wave.Value.number.Value == currentWave)
            {
                i=0;
            
                for(; i< wave.Value.count.Value; i++)
                {
                    BotSpawnPoint[] Spawns = FindObjectsOfType<BotSpawnPoint>();
                    if(Spawns.Length == 0) Debug.LogError("Cant find bot spawn poins!");

                    // Each enemy spawns at a spawn point chosen at random, so several enemies can
                    // share one.
                    BotSpawnPoint b = Spawns[UnityEngine.Random.Range(0, Spawns.Length)];

                    t = Factory.Instance.InstanceObject("enemy", b.transform.position);
			
                    newenemy = t.GetComponent<enemy>();

                    newenemy.reward_ingoldcube = wave.Value.oneenemy_reward_ingoldcube.Value;
                    newenemy.reward_insilvercoin = wave.Value.oneenemy_reward_insilvercoin.Value;

                    // A speed value of 50 gives Lerp(7, 14, 0.5) = 10.5, which truncates to 10.
                    int speed = (int)Lerp(7, 14, wave.Value.speed.Value/100f);
                    float attackspeed = 1f-(wave.Value.attackspeed.Value/100f);
                    // Higher attackspeed gives a shorter cooldown. For example, 40 gives 1 - 0.4 =
                    // 0.6, so Lerp(500, 1500, 0.6) = 1100. 0 gives 1500 and 100 gives 500.
                    int attack_cd = (int)Lerp(500, 1500, attackspeed);
                    int hp = wave.Value.hardness.Value;
                    int attack = wave.Value.damage.Value;
                    
                    newenemy.tankspeed = speed;

                    newenemy.RoleParams.AddRoleParam(EParamType.HP, "hp", hp, hp, hp);
                    newenemy.RoleParams.AddRoleParam(EParamType.MOVE_SPEED, "move_speed", speed, 100, speed);
                    newenemy.RoleParams.AddRoleParam(EParamType.DAMAGE_MULT, "damage_mult", 100, 1000, 100);
                    newenemy.RoleParams.AddRoleParam(EParamType.DAMAGE, "damage", attack, 4000, attack);
                    newenemy.RoleParams.AddRoleParam(EParamType.ATTACK_COOLDOWN, "attack_cd", attack_cd, 10000, attack_cd);

                    newenemy.vehicleID = wave.Value.vehicleid.Value;
                    newenemy.behaviorType = wave.Value.behavior.Value;



                    newenemy.AddEffect(tankobject.Effects.NULL, 0f);
                    currenemys.Add(newenemy);
                }
            }
        }

        print("AHTUNG: dung[" + dungeonID + "] wave["+ currentWave + "] count of tanks = " + i);
        // The wave-clear check starts only after all enemies of the wave exist.
        StartCoroutine(oneSecondGameTimer());
    }

    /// <summary>
    /// Counts distinct wave numbers among the records for the given dungeon. For example, records
    /// numbered 1, 1 and 2 give 2.
    /// </summary>
    public int getWaveCount(int dungeon)
    {
        List<int> waveN = new List<int>();
        int sumOfWaveN = 0;
        foreach(KeyValuePair<long, waves> wave in StaticDb.Instance.waves)
        {
            if( wave.Value.dungeonid.Value == dungeon && !waveN.Contains(wave.Value.number.Value))
            {
                waveN.Add(wave.Value.number.Value);
                sumOfWaveN++;
            }
        }
        return sumOfWaveN;
    }

    private float oneSecondTimer;
    /// <summary>
    /// Counts whole seconds of real time through SecondTimer, so it keeps running while
    /// Time.timeScale is 0.
    /// </summary>
    private float itTimer;
    public float independentTimer{ get{return itTimer;} }
    public static class CoroutineUtil
    {
        /// <summary>
        /// Waits on Time.realtimeSinceStartup, which ignores timeScale, whereas WaitForSeconds
        /// stops while the game is paused.
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }
    }

    private IEnumerator SecondTimer()
    {
        while(true)
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.0f));
            itTimer++;
        }
    }

    private IEnumerator oneSecondGameTimer()
    {
        while(true)
        {
            // Scaled time, so the wave check stops while the home base dialog holds timeScale at
            // 0.
            yield return new WaitForSeconds (1f);
            
            enemy[] tanks=FindObjectsOfType<enemy>();
            
            if(tanks.Length <= 0)
            {
               
                // Saved progress only goes up: clearing a wave lower than the one already stored
                // changes nothing.
                if(wboglobal.GData.getDungeonProgress(dungeonID) < currentWave)
                {
                    wboglobal.GData.setDungeonProgress(dungeonID,currentWave);
                    
                    wboglobal.GData.Save();
                    
                }
                
                    
                currentWave++;
                print("Curr wave: " + currentWave);
                    
                dlgEndwave.SetActive(true);
                       
                StopCoroutine(oneSecondGameTimer());
                
                // Ends the check for this wave. The next generateEnemys call starts a new one.
                yield break;
                
            }
        }
    }

	private void gameStart(){
		generateEnemys ();
	}
    private void updateHP(float currHP)
    {
        playerHPprogress = currHP;
        // At zero HP the player explodes and is hidden, and FixedUpdate opens the end-game dialog
        // 0.8 s later.
        if (currHP <= 0f)
        {
            if (mplayer.explosionEffect != null)
                Factory.Instance.SpawnEffect(mplayer.explosionEffect, new Vector3(mplayer.transform.position.x, 0.1f, mplayer.transform.position.z), Quaternion.Euler(90, 0, 0), 5);

            mplayer.gameObject.SetActive(false);
            playerdie = true;
            endwindowdelay = Time.time;
        }
    }

    private Vector2 tmpV2;
    private void updatePosition(Vector3 currPos)
    {
        playerPosition = currPos;
        // Cell index is floor(pos / cellSize), as in Map.GetCellPos. With cellSize 2, x = 2 and
        // x = 3 both give 1.
        tmpV2.Set(Mathf.FloorToInt(currPos.x / map.cellSize), Mathf.FloorToInt(currPos.z / map.cellSize));
        playerOnMapPosition = tmpV2;
    }

    private void updateMoveVector(Vector3 currVec)
    {
        playerMoveVector = currVec;
    }

    /// <summary>
    /// Adds to the running totals with no cap.
    /// </summary>
    public void AddReward(int gcube, int scoin)
    {
        reward_insilvercoin += scoin;
        reward_ingoldcube += gcube;
    }

    /// <summary>
    /// Linear search that returns the first price record whose itemname matches exactly, or null if
    /// none does.
    /// </summary>
    public static StaticData.prices getPriceByName(string strName)
    {
        foreach(KeyValuePair<long, StaticData.prices> p in StaticDb.Instance.prices)
        {
            if(p.Value.itemname.Value.Equals(strName))
                return p.Value;
        }
        return null;
    }
	
	private List<Interactor> m_arActiveInteractors = new List<Interactor>();
	
	/// <summary>
	/// The interactor gets Start and one Update right away. If that already finishes it, End is
	/// called and it is never listed. Otherwise Update keeps advancing it each frame.
	/// </summary>
	public void AddInteractor(Interactor interactor){
		interactor.Start ();
		interactor.Update ();
		if (interactor.IsEnd)
			interactor.End ();
		else {
			lock(m_arActiveInteractors){
				m_arActiveInteractors.Add(interactor);
			}
		}
			
	}

    /// <summary>
    /// Upgrade buttons are shown only while some collider is inside the spawn point trigger.
    /// </summary>
    private void OnPlayerSpawnEnter(Collider col)
    {
        btnUpgrade.SetActive(true);
        btnUpgrade2.SetActive(true);
    }

    private void OnPlayerSpawnExit(Collider col)
    {
        btnUpgrade.SetActive(false);
        btnUpgrade2.SetActive(false);
    }

    public void OnHomeBaseOpen()
    {
        // A timeScale of 0 halts scaled time, physics steps and WaitForSeconds until
        // OnHomeBaseClose restores 1.
        Time.timeScale = 0;
        dlgHomebase.SetActive(true);
    }

    public void OnHomeBaseClose()
    {
        dlgHomebase.SetActive(false);
        Time.timeScale = 1;
    }

    public Vector3 getRandomNearbyPoint(Vector3 mypos)
    {
        // The grid is rebuilt on every call, marking blocked, off-NavMesh and border cells -1, as
        // in Awake.
        arrPathfind = new int[map.width, map.height];
        int x;
        int z = 0;
        NavMeshHit hit;
        for (; z < map.height; z ++)
        {
            x = 0;
            for(; x < map.width; x ++)
            {
                if( map.isBlocked(x,z) || !NavMesh.SamplePosition(map.GetCellPos(x, z), out hit, 0.1f, NavMesh.AllAreas) )
                {
                    arrPathfind[x,z] = -1;
                }
                else if(x == 0 || z == 0 || x == map.width - 1 || z == map.height - 1)
                {
                    arrPathfind[x,z] = -1;
                }
                else
                {
                    arrPathfind[x,z] = 0;
                }
               
            }
        }
        Vector3 current = Vector3.zero;
        // Tries random cells until one is free and its center, x * cellSize + cellSize / 2 (7
        // for x = 3, cellSize 2), lies within 25 units of mypos. After width * height * 16 misses
        // it returns mypos, so a spot with no free cell nearby doesn't hang the game.
        for(int n = 0; n < map.width * map.height * 16; n++)
        {
            x = UnityEngine.Random.Range(0,map.width); z = UnityEngine.Random.Range(0,map.height);
            if( arrPathfind[x,z] >= 0 )
            {
                // The returned point always has y = 0.
                current.Set(x * map.cellSize + map.cellSize / 2, 0, z * map.cellSize + map.cellSize / 2);
                if((mypos - current).magnitude <= 25)
                {
                    return current;
                }
            }
        }
        return mypos;
    }
    private void Awake()
    {
        // Set first so that Instance is available to anything that runs after this Awake.
        mgame = this;

        dungeonID = GData.selectedDungeonDBID;

		StartCoroutine (SecondTimer());

        if(mgame == null)
        {
            mgame = this;
        }

        playerHPprogress = 1;
        playerdie = false;

		// The scene must contain an object named "spawnpoint" that has a spawnpoint component.
		spawnpoint = GameObject.Find ("spawnpoint").transform;
        spawnpoint.GetComponent<spawnpoint>().OnTriggerIn += OnPlayerSpawnEnter;
        spawnpoint.GetComponent<spawnpoint>().OnTriggerOut += OnPlayerSpawnExit;
        //Instantiate player
        Transform p = Factory.Instance.InstanceObject("player", spawnpoint.position);
        mplayer = p.GetComponent<player>();
        // The player's HP, position and move events drive playerHPprogress, playerPosition,
        // playerOnMapPosition and playerMoveVector.
        mplayer.onChangeHP += new Action<float>(updateHP);

        mplayer.onChangePosition += new Action<Vector3>(updatePosition);
        mplayer.onChangeMoveVector += new Action<Vector3>(updateMoveVector);

		// These static references outlive the scene. A destroyed one compares equal to null, so it
		// is looked up again by name.
		if (miniMap == null) {
            miniMap = (GameObject.Find ("MiniMap")).GetComponent<UI.MiniMap.View>();
				}
				if (canvas == null) {
					canvas = (GameObject.Find ("Canvas")).GetComponent<Canvas> ();
				}

				if (map == null) {
                    map = (GameObject.Find("Map")).GetComponent<Map>();
				}

        // Grid value -1 means a blocked cell, a cell off the NavMesh or a border cell, and 0 means
        // free. map must be found before this step.
        arrPathfind = new int[map.width, map.height];
        for (int z = 0; z < map.height; z ++)
        {
            for(int x = 0; x < map.width; x ++)
            {
                if( map.isBlocked(x,z) )
                {
                    arrPathfind[x,z] = -1;
                    continue;
                }

                NavMeshHit hit;
                if(!NavMesh.SamplePosition(map.GetCellPos(x, z), out hit, 0.1f, NavMesh.AllAreas)) // 0.1f just for fast search for non walkable
                {
                    arrPathfind[x,z] = -1;
                    continue;
                }

                if(x == 0 || z == 0 || x == map.width - 1 || z == map.height - 1)
                {
                    arrPathfind[x,z] = -1;
                    continue;
                }
                arrPathfind[x,z] = 0;
                
            }
        }

	}

    void Start () {
        currentWave = 1;

        // Bonuses are collected once here, so enemies only ever consider bonuses present when the
        // scene starts.
        currbonuses = FindObjectsOfType<bonus>();

        print ("WAVE COUNTS for dungeon: " + getWaveCount(dungeonID)); 
        
		dlgBeginwave.SetActive(true);
        // The first wave waits for the begin-wave dialog. Later waves start from the end-wave
        // dialog.
        dlgBeginwave.GetComponent<dorveno.ui.beginwavedlg>().onFirstWaveStart += new Action(gameStart);
		
        dlgEndwave.GetComponent<dorveno.ui.endwavedlg>().onWaveStart += new Action(generateEnemys);
	}

    public int[,] arrPathfind;

    ///update interactors
    void Update () {


        lock(m_arActiveInteractors){
        // Finished interactors are gathered first and removed after the loop, because removing
        // items from a List inside its own foreach throws.
        List<Interactor> removed = new List<Interactor>();
        foreach(Interactor i in m_arActiveInteractors)
        {
            i.Update();
            if(i.IsEnd)
                removed.Add(i);    
        }
        
        foreach(Interactor i in removed)
        {
            i.End();
            foreach(sceneobject s in i.itobjs)
            {
                if(s == null) continue;
                InteractorView[] objects =  s.gameObject.GetComponentsInChildren<InteractorView>();
                foreach(InteractorView cp in objects)
                {
                    // Only views whose InstanceId matches the ended interactor are destroyed, so
                    // views of other interactors on the same object stay.
                    if(i.InstanceId == cp.InstanceId)
                    {
                        Destroy(cp.gameObject);
                    }
                }
            }
            m_arActiveInteractors.Remove(i);
        }           
        }
    }
    
    void FixedUpdate(){
        // Opens the end-game dialog once 0.8 s have passed since death, and then sets it active
        // again on every physics step.
        if (playerdie && endwindowdelay + 0.8f < Time.time)
        {
            dlgEndgame.SetActive(true);
            
        }
        
	}
    }
}
