/*
 * An enemy tank driven by a NavMeshAgent that moves, aims and fires at the player on its own.
 * Awake counts live enemies, Start builds the visual model chosen by vehicleID, and AiUpdate runs
 * every frame. Each frame it scrolls the track texture from the measured speed, then picks a
 * destination from the player's invisibility and behaviorType, and finally aims and fires when the
 * weapon is ready and the player is in range. When hp falls to zero, OnPropertyChanged pays the
 * reward through game.AddReward and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

using LevelObjects;
using StaticData;

namespace dorveno
{
	public class enemy : tankobject {

		/// <summary>
		/// Divides viewField to get the agent's stopping distance (20 / 1.5 ≈ 13.3) and multiplies
		/// it to get the firing ray's length (30).
		/// </summary>
		private const float viewFieldFactor = 1.5f;

		public Transform explosionEffect;

		private Rigidbody erb;

		Vector3 movevec;
		Vector3 cannonvec;
		Vector3 cannon_pos;

		/// <summary>
		/// Set to 0.5 on each successful shot. The cannon is pushed back by this much and then
		/// eased back to cannon_pos at the end of AiUpdate.
		/// </summary>
		float cannon_recoildist = 0;

		private Vector3 eposition = Vector3.zero;
		private float LastShootTime;
		private float LastAltShootTime;

		private AudioSource eaudio;

		public float rDistance = 1;
		public float rSpeed = 1;

		private Rigidbody prb;
		private bool die;

		public AudioClip audioIdle;
		public AudioClip audioMove;

		public System.Action<float> onChangeHP;
        public System.Action<Vector3> onChangePosition;
		private float hpprogress = 1f;

		private NavMeshAgent agent;
		private NavMeshPath path;
		public float viewField = 20f;
		private Vector3 newpos = Vector3.zero;
		private Vector3 tmpvector = Vector3.zero;

		/// <summary>
		/// Raised in Awake and lowered in OnDestroy, so it tracks enemies that currently exist.
		/// enemyscount_update shows it on screen.
		/// </summary>
		public static int Count = 0;

		/// <summary>
		/// Static and shared by all enemies, so each Start overwrites it with that enemy's local
		/// position.
		/// </summary>
		public static Vector3 epositon { get; set; }

		void Awake(){
			Count++;
			// Both timestamps start at spawn time.
			LastShootTime = LastAltShootTime = Time.time;
			erb=GetComponent<Rigidbody>(); 
			eaudio = GetComponent<AudioSource>();
        }

		void OnDestroy(){
			Count--;
		}

		private bool findbonus=false;
		public GameObject targetObject;
		private float targetAngle=0;

		public int vehicleID{get;set;}

		public int behaviorType{get;set;}// = 0 Shoot, 1 - Avoid, 2 - Bonus

		void fillNext(int x, int y, int val = 0){
			if (x < 0 || x > game.map.width || y < 0 || y > game.map.height)
				return;
			if (playerFind [x, y] == 0)
				playerFind [x, y] = val;
			fillNext (x + 1, y, val + 1);
			fillNext (x - 1, y, val + 1);
			fillNext (x, y + 1, val + 1);
			fillNext (x, y - 1, val + 1);
		}

		public int reward_ingoldcube{ get;set;}
		public int reward_insilvercoin{ get;set;}

		/// <summary>
		/// vehicleID must already be set when this runs, as generateEnemys does right after
		/// instantiating, because it picks the tank prefab from the factory by index.
		/// </summary>
		void Start() {
			prb=GetComponent<Rigidbody>();
			tank = Instantiate(LevelObjects.Factory.Instance.m_tanks[vehicleID]);
			tank.transform.SetParent(this.transform);
			tank.transform.position = Vector3.zero;
			tank.transform.localPosition = Vector3.zero;
			cannon_pos = tank.m_cannon.localPosition;
			// Gives this object the model's box shape so its own collider matches the visible
			// tank.
			game.CopyComponent (tank.GetComponent<BoxCollider> (), this.gameObject);
			movevec=Vector3.zero;
			cannonvec=Vector3.zero;
			epositon = this.transform.localPosition;

			agent = GetComponent<NavMeshAgent>();
			agent.speed = RoleParams.GetVal(EParamType.MOVE_SPEED);
			agent.destination = game.Instance.getRandomNearbyPoint(transform.position);
			// With the default viewField of 20, the tank stops about 13.3 units from its
			// destination.
			agent.stoppingDistance = viewField / (viewFieldFactor);
		}

		float rayCheckTime=0;
		
		public int[,] playerFind;
		
		void Update() {
			base.Update();
			AiUpdate ();
		}

		protected override void OnPropertyChanged (string strName)
		{
			base.OnPropertyChanged (strName);
			if(strName.Equals("hp"))
			{
				Param hp=RoleParams.GetParam(EParamType.HP);
				
				int HP=hp.m_iVal;
				if(HP<=0)
				{
					eaudio.Stop();
					tank.gameObject.SetActive(false);
					Factory.Instance.SpawnEffect(explosionEffect,new Vector3(transform.position.x,0.1f,transform.position.z),Quaternion.Euler(90,0,0), 7);
					// With the player's DOUBLEMONEY effect, a reward of 3 gold cubes and 10 silver
					// coins pays 6 and 20.
					if(game.mplayer.tankeffect == Effects.DOUBLEMONEY)
					{
						game.Instance.AddReward(this.reward_ingoldcube * 2, this.reward_insilvercoin * 2);
					}
					else
					{
						game.Instance.AddReward(this.reward_ingoldcube, this.reward_insilvercoin);		
					}
					// The tank model is hidden first, so nothing shows during the rest of the
					// frame before Destroy takes effect.
					Destroy(this.gameObject);

				}
			}
			else if(strName.Equals("move_speed"))
			{
				GetComponent<NavMeshAgent>().speed = tankspeed;
			}
		}
		protected void Rotate(){
			
		}
		private int m_iPhysFrameId = 0;
		private int m_iCurrPhysFrameId = 0;
		private Vector3 m_vStartFrameRbPos = Vector3.zero;
		private Vector3 m_vSpeed = Vector3.zero;
		private float reloadTime=0;
		private void AiUpdate(){
			if(die)
				return;
			// Keeps the agent's speed equal to tankspeed every frame, so speed changes take effect
			// at once.
			GetComponent<NavMeshAgent>().speed = tankspeed;
			m_iPhysFrameId++;
			Vector3 currpos = transform.position;
			Vector3 deltaPos = currpos - m_vStartFrameRbPos;
			// m_iPhysFrameId has just been incremented, so it always differs here and velocity is
			// re-measured every frame. For example, moving 0.2 units in 0.02 s gives a speed of
			// 10.
			if(m_iPhysFrameId != m_iCurrPhysFrameId)
			{
				m_vStartFrameRbPos = currpos;		
				m_vSpeed = deltaPos / Time.deltaTime;
				m_iCurrPhysFrameId = m_iPhysFrameId;
			}
			
			float speed = m_vSpeed.magnitude;
			// Track texture scrolls by the distance moved this frame: forward when the movement
			// points along the tank's forward, backward otherwise. Below a speed of 0.1 it does
			// not scroll.
			if(tank.m_bodyRenderer!=null)
			if(speed > 0.1f)
				foreach(Material mat in tank.m_bodyRenderer.materials)
				{
					Vector2 offset = mat.GetTextureOffset("_MainTex");
					if (Vector3.Dot(m_vSpeed.normalized, tank.transform.forward) > 0)
					{
						offset.y += speed * Time.deltaTime;
						mat.SetTextureOffset("_MainTex", offset);
					}
					else
					{	
						offset.y -= speed * Time.deltaTime;
						mat.SetTextureOffset("_MainTex", offset);
					}	
				}
			
			// While the player is invisible, the tank wanders. It picks a new random nearby point
			// only after it has reached the current one and stopped.
			if(game.mplayer.invisible)
			{
				if (!agent.pathPending)
				{
					if (agent.remainingDistance <= agent.stoppingDistance)
					{
						if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
						{
							// Done
							agent.SetDestination(game.Instance.getRandomNearbyPoint(transform.position));
							
						}
					}
				}
			}
			else if (behaviorType == 2)
			{
				// The search runs until a target is found. Only the bonus it picks is flagged
				// notmyBonus, so other tanks can still pick the rest.
				if(!findbonus && game.Instance.currbonuses!=null)
				{
				
					float mindist = 99999;
					bonus mybonus = null;
					
					
					Vector3 bonuspos = Vector3.zero;
					
					
					// Picks the nearest bonus that has a bonus and is not already claimed.
					for(int i=0;i<game.Instance.currbonuses.Length;i++)
					{
						if( game.Instance.currbonuses[i].haveBonus && !game.Instance.currbonuses[i].notmyBonus)
						{
							float dist=(game.Instance.currbonuses[i].transform.position - transform.position).magnitude;
							if(dist < mindist)
							{
								mindist = dist;
								bonuspos = game.Instance.currbonuses[i].transform.position;
								
								mybonus = game.Instance.currbonuses[i];
							}
						}
					}
					
					if( bonuspos != Vector3.zero)
					{
						mybonus.notmyBonus = true;
						agent.destination = bonuspos;
						// A stopping distance of 0.1 makes the tank drive onto the bonus instead
						// of halting short of it.
						agent.stoppingDistance = 0.1f;
						findbonus = true;
					}
					else
					{
						agent.SetDestination(game.playerPosition);		
						agent.stoppingDistance = (viewField / (viewFieldFactor));
					}
				}

				// findbonus is not cleared here, so after the tank reaches its bonus it turns back
				// to the player and never searches again.
				if(findbonus)
				if (!agent.pathPending)
				{
					if (agent.remainingDistance <= agent.stoppingDistance)
					{
						if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
						{
							agent.SetDestination(game.playerPosition);		
							agent.stoppingDistance = (viewField / (viewFieldFactor));
							// Done
						}
					}
				}

				
			}
			else
			{
				// Any behaviorType other than 2 chases the player, and the destination is
				// refreshed every frame.
				agent.destination = game.playerPosition;
			}


			if (behaviorType == 1)
			{
				// Type 1 keeps half the view field, which is 10 with the default, as its distance
				// from the player.
				if( agent.stoppingDistance != (viewField / 2) )
				{
					agent.stoppingDistance = (viewField / 2);
				}
			}
			
			
			tmpvector = (game.playerPosition - transform.position);
			
			// Fires only when the weapon is off cooldown, the player is within viewField and
			// visible. Otherwise the cannon drifts back to face forward.
			if(!CurrWeapon.IsInCooldown() && tmpvector.magnitude <= viewField && !game.mplayer.invisible)
			{
				// Aim and raycast run at most once every 0.3 seconds.
				if(Time.time	> rayCheckTime + 0.3f)
				{
					rayCheckTime = Time.time;
					if( behaviorType == 0)
					   tmpvector = (game.playerPosition - transform.position);
					else if( behaviorType == 1)
					{
						float lagdivider = 5;
						// This is a lead shot. At distance 10 with viewField 20, distpercent = 50 and
						// mylaged = 50 * 5 / 100 = 2.5, so the tank aims at the player position
						// plus 2.5 times its move vector.
						float distpercent = ((tmpvector.magnitude * 100) / viewField);
						float mylaged = (distpercent * lagdivider)/100;
						tmpvector = (game.playerPosition + game.playerMoveVector * mylaged  - transform.position);
					}
					//TOWER	
					tank.m_cannon.rotation = Quaternion.LookRotation(tmpvector.normalized);
					
					Ray ray=new Ray();				
					
					ray.origin = tank.m_bulletSpawn.position;	
					ray.direction= tank.m_cannon.forward;
					// Any hit on a player tank anywhere along the ray counts, whatever else the
					// ray also hits.
					RaycastHit[] hits=Physics.RaycastAll(ray,viewField*viewFieldFactor);
					if(hits.Length>0)
					{
						bool playerHit = false;
						foreach(RaycastHit hit in hits)
						{
							tankobject hitTank =  hit.transform.GetComponent<tankobject>();
							if( hitTank != null )
							if(hitTank.objTag == EobjTag.PLAYER)
							{
								playerHit = true;
								break;
							}
						}
						if(playerHit)
						{
							{
								if( TryAttack(tank.m_bulletSpawn.position, tank.m_cannon.forward) )
								{
									cannon_recoildist = 0.5f;
									tank.m_cannon.position = tank.m_cannon.position - tank.m_cannon.transform.forward * cannon_recoildist;
								}
								
								
							}
							
						}
						
					}
					

					
				}
				
			}
			else
			{
				// The turret eases back toward the body's forward at a rate of 2.5 × deltaTime per
				// frame.
				tank.m_cannon.rotation = Quaternion.Lerp(tank.m_cannon.rotation, Quaternion.LookRotation(tank.m_body.forward.normalized), Time.deltaTime*2.5f);
			}
			
			if(tank.m_cannon.localPosition != cannon_pos)
			{
				// Recoil recovery: the cannon moves back toward its rest position by 6 × deltaTime
				// of the remaining gap each frame.
				tank.m_cannon.localPosition = Vector3.Lerp(tank.m_cannon.localPosition, cannon_pos, Time.deltaTime * 6);
			}
			
		}		
	}
}
