using UnityEngine;

namespace dorveno.Interactors
{
	/// <summary>
	/// Acts on some scene objects for a given time, marking each with an InteractorView while it runs.
	/// </summary>
	public class Interactor
	{
		private static int s_iLastId;
		private float m_fDuration;
		private float m_fEndTime;

		public int InstanceId { get; private set; }
		public sceneobject[] itobjs { get; private set; }
		public bool IsEnd { get; private set; }

		public Interactor(float duration, params sceneobject[] objs)
		{
			InstanceId = ++s_iLastId;
			m_fDuration = duration;
			itobjs = objs;
		}

		public void Start()
		{
			m_fEndTime = Time.time + m_fDuration;
			foreach (sceneobject s in itobjs)
			{
				GameObject view = new GameObject("InteractorView");
				view.transform.SetParent(s.transform);
				view.AddComponent<InteractorView>().InstanceId = InstanceId;
			}
		}

		public void Update()
		{
			if (Time.time >= m_fEndTime)
				IsEnd = true;
		}

		public void End()
		{
			IsEnd = true;
		}
	}
}
