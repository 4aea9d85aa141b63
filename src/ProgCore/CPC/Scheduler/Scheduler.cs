/*
 * Declares the scheduler's commands, errors and parameter types, and the ICommandPerformance
 * contract through which SchedulerProcessor drives the recording program.
 */
using System;
using BaseEngine;
using BaseTypes;
using NoPCL;

namespace CPC.Scheduler
{
	// SHUTDOWN, STANDBY and HIBERNATE are the engine's names for Shut, Sleep and Hibernate.
	public enum ESchedulerCommand
	{
		None = 0,
		Shut = 1,
		Sleep = 2,
		Hibernate = 3,
		/// <summary>
		/// Aliases share their values, so SchedulerItem.Parse accepts either spelling,
		/// case-insensitively.
		/// </summary>
		SHUTDOWN = Shut,
		STANDBY = Sleep,
		HIBERNATE = Hibernate
	}

	public enum ESchedulerMode { ProgService }

	public enum EErrors { EngineStart, SetChannel, StartRecord }

	public class SReminderParams
	{
	}

	public class SSetChannelParams
	{
		public ChannelID m_ChannelID;
	}

	public class SRecordStartParams
	{
		public GraphID m_GraphID;
		public string m_FileName;
		/// <summary>
		/// SchedulerProcessor sets this to the seconds left until the item ends.
		/// </summary>
		public int m_ClipDurationOr0;
		public ESchedulerCommand m_FinishAction;
	}

	public class SCreateInstanceParams2
	{
		public ESchedulerMode m_Mode;
		public bool m_PipMode;
		public PclFolder m_DataPath;
		public ICommandPerformance m_pCommandPerformance;
	}

	// What the scheduler asks of the program that records.
	public interface ICommandPerformance
	{
		bool ICommandPerformance_EngineControl(bool start);
		/// <summary>
		/// isError, not the returned id, is what SchedulerProcessor checks for failure.
		/// </summary>
		GraphID ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStartTime, SSetChannelParams p, out bool isError);
		RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID chID, SRecordStartParams p);
		/// <summary>
		/// Receives the item's id and the step that failed.
		/// </summary>
		void ICommandPerformance_OnError(int ItemID, EErrors err);
	}
}
