/*
 * Tracks the lifecycle of a runtime instance in one int state and holds its initialization data.
 * Destroy returns true only for the first call on an active instance; later calls return false.
 */
namespace Seldenor
{
	namespace Impl
	{
		public class Instance
		{
			public bool Destroyed()
			{
				return (m_state == stateDestroyed);
			}

			public InitializationData InitData
			{
				get
				{
					return m_initData;
				}
			}

			public bool Destroy()
			{
				lock(this)
				{
					if(m_state != stateActive)
					{
						return false;
					}
					m_state = stateDestroyInProgress;
				}


				lock(this)
				{
					// The state is now StateDestroyed.
					//
					m_state = stateDestroyed;
				}

				return true;
			}

			public Instance(InitializationData initData)
			{
				m_initData = initData;
				m_state = stateActive;
			}

			private InitializationData m_initData;
			private int m_state;

			private const int stateActive = 0;
			private const int stateDestroyInProgress = 1;
			private const int stateDestroyed = 2;
		}
	}
}
