using UnityEngine;
using LevelObjects;

namespace dorveno
{
	public enum EobjTag { ENEMY, PLAYER }

	public class weapon
	{
		private float m_fReadyTime;

		public bool IsInCooldown()
		{
			return Time.time < m_fReadyTime;
		}

		public void StartCooldown(int milliseconds)
		{
			m_fReadyTime = Time.time + milliseconds / 1000f;
		}
	}

	public class tankobject : sceneobject
	{
		public enum Effects { NULL, DOUBLEMONEY }

		public TankView tank;
		public EobjTag objTag;
		public float tankspeed;
		/// <summary>The child that the minimap shows for this tank.</summary>
		public GameObject m_radarMarker;
		public weapon CurrWeapon = new weapon();

		private RoleParams m_roleParams;
		private float m_fEffectEnd;

		public RoleParams RoleParams
		{
			get { return m_roleParams ?? (m_roleParams = new RoleParams(OnPropertyChanged)); }
		}

		public Effects tankeffect { get; private set; }

		public void AddEffect(Effects effect, float seconds)
		{
			tankeffect = effect;
			m_fEffectEnd = Time.time + seconds;
		}

		public void HideFromRadar(bool hide)
		{
			m_radarMarker.SetActive(!hide);
		}

		/// <summary>
		/// Refused while the weapon cools down. Otherwise the cooldown starts and the nearest tank
		/// of another tag along the ray loses DAMAGE * DAMAGE_MULT / 100 HP.
		/// </summary>
		public bool TryAttack(Vector3 from, Vector3 direction)
		{
			if (CurrWeapon.IsInCooldown())
				return false;
			CurrWeapon.StartCooldown(RoleParams.GetVal(EParamType.ATTACK_COOLDOWN));
			tankobject target = null;
			float dist = float.MaxValue;
			foreach (RaycastHit hit in Physics.RaycastAll(new Ray(from, direction), float.PositiveInfinity))
			{
				tankobject t = hit.transform.GetComponent<tankobject>();
				if (t != null && t.objTag != objTag && hit.distance < dist)
				{
					target = t;
					dist = hit.distance;
				}
			}
			if (target != null)
				target.RoleParams.SetVal(EParamType.HP, target.RoleParams.GetVal(EParamType.HP) - RoleParams.GetVal(EParamType.DAMAGE) * RoleParams.GetVal(EParamType.DAMAGE_MULT) / 100);
			return true;
		}

		protected virtual void Update()
		{
			if (Time.time >= m_fEffectEnd)
				tankeffect = Effects.NULL;
		}

		protected virtual void OnPropertyChanged(string strName)
		{
		}
	}
}
