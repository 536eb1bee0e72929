using System;
using UnityEngine;

namespace dorveno
{
	public class player : tankobject
	{
		public int hp = 100;
		public int damage = 25;
		public int attack_cd = 500;
		public bool invisible;
		public Transform explosionEffect;

		public Action<float> onChangeHP;
		public Action<Vector3> onChangePosition;
		public Action<Vector3> onChangeMoveVector;

		private Vector3 m_vLastPos;

		void Awake()
		{
			objTag = EobjTag.PLAYER;
			RoleParams.AddRoleParam(EParamType.HP, "hp", hp, hp, hp);
			RoleParams.AddRoleParam(EParamType.DAMAGE_MULT, "damage_mult", 100, 1000, 100);
			RoleParams.AddRoleParam(EParamType.DAMAGE, "damage", damage, 4000, damage);
			RoleParams.AddRoleParam(EParamType.ATTACK_COOLDOWN, "attack_cd", attack_cd, 10000, attack_cd);
			m_vLastPos = transform.position;
		}

		protected override void Update()
		{
			base.Update();
			onChangePosition?.Invoke(transform.position);
			onChangeMoveVector?.Invoke((transform.position - m_vLastPos).normalized);
			m_vLastPos = transform.position;
		}

		protected override void OnPropertyChanged(string strName)
		{
			base.OnPropertyChanged(strName);
			if (strName.Equals("hp"))
			{
				Param p = RoleParams.GetParam(EParamType.HP);
				onChangeHP?.Invoke((float)p.m_iVal / p.m_iMaxValue);
			}
		}
	}
}
