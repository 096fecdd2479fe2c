// Stand-in for the Windows service control manager as System.ServiceProcess.ServiceController
// reaches it. Mono's ServiceController throws NotImplementedException on Linux, and these machines
// run no Windows services. This one is a plain in-memory state machine, one per controller,
// starting Stopped; a call that Windows would refuse in the current status throws
// InvalidOperationException. Changes happen at once, so WaitForStatus returns at once; with a
// timeout it waits for a change from another thread, then throws TimeoutException.
namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped,
		StartPending,
		StopPending,
		Running,
		ContinuePending,
		PausePending,
		Paused
	}

	public class ServiceController
	{
		#region Constructor

		public ServiceController( string name )
		{
			m_Name = name;
		}

		#endregion

		#region Service status

		public ServiceControllerStatus Status
		{
			get { return m_Status; }
		}

		public bool CanStop
		{
			get { return m_Status != ServiceControllerStatus.Stopped; }
		}

		public bool CanPauseAndContinue
		{
			get { return true; }
		}

		#endregion

		#region Service control

		public void Start()
		{
			Change( ServiceControllerStatus.Stopped, ServiceControllerStatus.Running );
		}

		public void Stop()
		{
			if ( m_Status == ServiceControllerStatus.Paused )
				m_Status = ServiceControllerStatus.Stopped;
			else
				Change( ServiceControllerStatus.Running, ServiceControllerStatus.Stopped );
		}

		public void Pause()
		{
			Change( ServiceControllerStatus.Running, ServiceControllerStatus.Paused );
		}

		public void Continue()
		{
			Change( ServiceControllerStatus.Paused, ServiceControllerStatus.Running );
		}

		public void WaitForStatus( ServiceControllerStatus status )
		{
		}

		public void WaitForStatus( ServiceControllerStatus status, TimeSpan timeout )
		{
			DateTime end = DateTime.UtcNow + timeout;
			while ( m_Status != status )
			{
				if ( DateTime.UtcNow >= end )
					throw new TimeoutException( "Service " + m_Name + " did not reach " + status + "." );
				Threading.Thread.Sleep( 250 );
			}
		}

		public void Close()
		{
		}

		// Moves from one status to another, refusing the call in any other status.
		private void Change( ServiceControllerStatus from, ServiceControllerStatus to )
		{
			if ( m_Status != from )
				throw new InvalidOperationException( "Cannot control service " + m_Name + " while it is " + m_Status + "." );
			m_Status = to;
		}

		#endregion

		#region Private variables

		private string m_Name;
		private ServiceControllerStatus m_Status = ServiceControllerStatus.Stopped;

		#endregion
	}
}
