/*
 * Tracks the scheduled recordings that the service runs. A session is opened for each item with
 * its graph. On start it gets a record ID, or it is dropped if no ID came back. It is removed when
 * that record stops. Each change sends the full status list to the UI through
 * ProgSchedulerWrapper.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Configuration.Install;


using BaseEngine;
using BaseTypes;
using CommonWin32;
using CommonWin32.ProgDvbExtAPI;
using CommonWin32.ProgService;
using CPC.Engines;
using CPC.Engines.MultiChannel;
using CPC.Engines.ProgEngine;
using CPC.Scheduler;
using NoPCLImp;
namespace NetSchedulerService
{
	class RecordSessionsManager
	{
		#region inherited

		/// <summary>
		/// Ties a scheduler item to its graph and record ID. It keeps a status record filled from
		/// the item's fields at open time.
		/// </summary>
		class Session
		{
			internal BaseEngine.GraphID m_GraphID;
			internal RecordProcessID m_RecordID;
			internal SchedulerItem m_Item;
			internal RecordServiceStatus m_RecordServiceStatus = new RecordServiceStatus();

			internal Session(SchedulerItem item, DateTime start_Utctime, Channel channel, BaseEngine.GraphID gr)
			{
				m_Item = item;
				m_GraphID = gr;
				m_RecordServiceStatus.m_SchedulerID = item.m_ID;
				m_RecordServiceStatus.m_UtcStartTime = start_Utctime;
				m_RecordServiceStatus.m_Duration = item.m_Duration;
				m_RecordServiceStatus.m_Name = item.m_Name;
				m_RecordServiceStatus.m_Channel = channel;
			}
		}
		#endregion
		#region api

		/// <summary>
		/// True when no session is open, including sessions that have not yet started recording.
		/// </summary>
		internal bool IsEmpty { get { return m_List.Count == 0; } }

		internal void OpenSession(SchedulerItem item, DateTime start_Utctime, Channel channel, BaseEngine.GraphID gr)
		{
			m_List.Add(new Session(item, start_Utctime, channel, gr));
		}

		/// <summary>
		/// Matches the item by reference and handles only the first match. A null recID removes the
		/// session. If no session matches, no status is sent.
		/// </summary>
		internal void OnAfterStartRecord(SchedulerItem item, RecordProcessID recID)
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				if (m_List[i].m_Item == item)
				{
					if (recID == null)
					{
						m_List.RemoveAt(i);
					}
					else
					{
						m_List[i].m_RecordID = recID;
						m_List[i].m_RecordServiceStatus.m_RecordStatus = recID.GetStatus();
					}
					SendStatusToUI();
					break;
				}
			}
		}

		internal void OnAfterStopRecord(RecordProcessID id)
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				// Sessions with no record ID yet are skipped, so only started recordings can
				// match.
				if (m_List[i].m_RecordID != null && m_List[i].m_RecordID.IsSame(id))
				{
					m_List.RemoveAt(i);
					SendStatusToUI();
					break;
				}
			}
		}

        /// <summary>
        /// Refreshes the record status of each started session before sending. On an exception it
        /// logs and returns true, so false can come only from Server_SendStatus.
        /// </summary>
        internal bool SendStatusToUI()
		{
			try
			{
                List<RecordServiceStatus> al = new List<RecordServiceStatus>();
				foreach (Session s in m_List)
				{
					if (s.m_RecordID != null)
					{
						s.m_RecordServiceStatus.m_RecordStatus = s.m_RecordID.GetStatus();
					}
                    al.Add(s.m_RecordServiceStatus);
				}
				return CommonWin32.ProgService.ProgSchedulerWrapper.Server_SendStatus(al);
			}
			catch (System.Exception exc)
			{
                ServiceTools.Log(exc.ToString());
			}
            return true;
		}

		private List<Session> m_List = new List<Session>();
		#endregion
	}
}
