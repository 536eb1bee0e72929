using System;
using System.Collections.Generic;

namespace dorveno
{
	public enum EParamType { HP, MOVE_SPEED, DAMAGE_MULT, DAMAGE, ATTACK_COOLDOWN }

	public class Param
	{
		public string m_strName;
		public int m_iVal;
		public int m_iMaxValue;
		public int m_iReviveValue;
	}

	/// <summary>
	/// A tank's params by type. A changed value is reported to the owner by the param's name.
	/// </summary>
	public class RoleParams
	{
		private Dictionary<EParamType, Param> m_params = new Dictionary<EParamType, Param>();
		private Action<string> m_onChanged;

		public RoleParams(Action<string> onChanged)
		{
			m_onChanged = onChanged;
		}

		public void AddRoleParam(EParamType type, string name, int value, int max, int revive)
		{
			m_params[type] = new Param { m_strName = name, m_iVal = value, m_iMaxValue = max, m_iReviveValue = revive };
		}

		public Param GetParam(EParamType type)
		{
			return m_params[type];
		}

		public int GetVal(EParamType type)
		{
			return m_params[type].m_iVal;
		}

		public void SetVal(EParamType type, int value)
		{
			m_params[type].m_iVal = value;
			m_onChanged(m_params[type].m_strName);
		}
	}
}
