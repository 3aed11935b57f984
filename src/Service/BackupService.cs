/*
 * Hosts the backup engine as a Windows service, or as a console program when command-line
 * arguments are given. Starting and continuing start the job status monitor and register a named
 * IPC remoting channel that publishes RemoteEngine as a singleton; stopping, pausing and shutting
 * down unregister that channel and then stop or pause the monitor. The start, pause and continue
 * callbacks hand their work to the thread pool so they return quickly, while stop and shutdown run
 * inline. Each worker logs its step through LogEvent and catches its own exceptions, logging them
 * rather than rethrowing.
 */
namespace Service
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Diagnostics;
	using System.ServiceProcess;
	using Talrinia.Shared;
	using System.Runtime.Remoting.Channels;
	using System.Text;
	using System.ComponentModel;
	using App.Jobs;
	using AppPaths;
	using Remoting;
	using Tracing;

	public class BackupService : ServiceBase
	{
		/// <summary>
		/// Single service object shared by the static entry point, the console modes and the
		/// workers; Main sets it once before any mode runs.
		/// </summary>
		private static BackupService instance;
		private IContainer components;

		public BackupService()
		{
			this.InitializeComponent();
			// With AutoLog off, the base class writes no automatic event log entries; LogEvent
			// writes the entries explicitly.
			this.AutoLog = false;
			// Set after InitializeComponent, which assigns an empty name, so this value is the one
			// in effect.
			this.ServiceName = NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUA");
		}

		#region Main()
		/// <summary>
		/// The main entry point for the process
		/// </summary>
        public static void Main(string[] args)
		{
			AppDomain.CurrentDomain.SetData(NativeLoader.DecodeBase64Unicode("QQBQAFAAXwBDAE8ATgBGAEkARwBfAEYASQBMAEUA"), string.Empty);

			// Event ids for the two startup entries below; LogEvent passes them through as the
			// event id.
			const int INFO_ENGINE_BRIEF__STARTING = 2600;
			const int INFO_ENGINE_FULL__STARTING = 2601;

			string MSG__STARTING_ENGINE = NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUAIAB7ADEAfQAgAGkAbgBpAHQAaQBhAGwAaQB6AGkAbgBnACAAQAAgAHsAMAA6AEcAfQA=");
			const string MSG__ENGINE_DATA_DIR = "{0}";

			// The current time goes in as format argument 0 and the assembly version as argument
			// 1.
			LogEvent(INFO_ENGINE_BRIEF__STARTING,
									MSG__STARTING_ENGINE,
									DateTime.Now,
									System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
			LogEvent(INFO_ENGINE_FULL__STARTING,
									MSG__ENGINE_DATA_DIR,
									AppPaths2.GetDataFolderWithSeparator());
			
			instance = new BackupService();

			// Any argument selects a console mode; with none, the process runs under the service
			// control manager and Run blocks until the service stops.
			if (args.Length > 0)
			{
				TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 514, NativeLoader.DecodeBase64Unicode("UABhAHIAYQBtAGUAdABlAHIAcwAgAGQAZQB0AGUAYwB0AGUAZAA="));
				ProcessArguments(args);
			}
			else
			{
				TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 503, NativeLoader.DecodeBase64Unicode("UgB1AG4AbgBpAG4AZwAgAGUAbgBnAGkAbgBlACAAYQBzACAAYQAgAHMAZQByAHYAaQBjAGUA"));
				System.ServiceProcess.ServiceBase.Run(instance);
			}
		}
		#endregion

		private static void ProcessArguments(string[] args)
		{
			// Only the first argument selects the mode, and it is compared after upper-casing with
			// the invariant culture; the whole array is still passed on as the start arguments.
			string command = args[0].ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			// The first branch runs the interactive loop. The second branch goes through the
			// lifecycle once by calling the workers directly and synchronously, rather than
			// through the thread-pool queue used by OnStart, OnPause and OnContinue, so each step
			// finishes before the next begins.
			if (command == NativeLoader.DecodeBase64Unicode("LwBOAE8AUwBFAFIAVgBJAEMARQA="))	// simulate running the engine from the command line
			{
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 502, string.Empty);
                // Blocks until the user ends the loop.
                RunInteractive(args);
			}
			else if (command == NativeLoader.DecodeBase64Unicode("LwBVAE4ASQBUAFQARQBTAFQA")) // cycles thought the starting, pausing, continue, stopping, and shutting down the service
			{
				// exercise all modes that the engine provides. 
				// we can simulate the engine being started, paused,
				// continue, etc... we need to call all such methods
				// for the sake of this test. a console application
				// permits us to exercise these modes for debugger 
				// purposes
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 512, NativeLoader.DecodeBase64Unicode("UgB1AG4AbgBpAG4AZwAgAGUAbgBnAGkAbgBlACAAdABoAHIAbwB1AGcAaAAgAGEAbABsACAAcwB0AGEAdABlAHMA"));

				// startup
				StartWorker(args);

				// pause
				PauseWorker(null);

				// continue
				ContinueWorker(null);
                   
				// stop
				instance.OnStop();

				// start again, but for the sake of this test... it's the same as testing startup
				StartWorker(args);

				// shutdown
				instance.OnShutdown();
			}
			else
			{
				// print out a few available commands... for folks who invoke the console but don't know the mode
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 515, string.Empty);

                // Any other first argument prints the usage text and returns without starting the
                // engine.
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUA"));
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("QwBvAG4AcwBvAGwAZQAgAHAAYQByAGEAbQBlAHQAZQByAHMAOgAgAA=="));
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("LwBOAE8AUwBFAFIAVgBJAEMARQAgAC0AIABzAGkAbQB1AGwAYQB0AGUAcwAgAHIAdQBuAG4AaQBuAGcAIAB0AGgAZQAgAGUAbgBnAGkAbgBlACAAZgByAG8AbQAgAHQAaABlACAAYwBvAG0AbQBhAG4AZAAgAGwAaQBuAGUA"));
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("LwBVAE4ASQBUAFQARQBTAFQAIAAtACAAYwB5AGMAbABlAHMAIAB0AGgAcgBvAHUAZwBoACAAdABoAGUAIABzAHQAYQByAHQAaQBuAGcALAAgAHAAYQB1AHMAaQBuAGcALAAgAGMAbwBuAHQAaQBuAHUAZQAsACAAcwB0AG8AcABwAGkAbgBnACwAIABhAG4AZAAgAHMAaAB1AHQAdABpAG4AZwAgAGQAbwB3AG4AIAB0AGgAZQAgAHMAZQByAHYAaQBjAGUA"));
				Console.WriteLine("");
				Console.WriteLine();
				Console.WriteLine(NativeLoader.DecodeBase64Unicode("VABoAGkAcwAgAEUAWABFACAAdwBhAHMAIABkAGUAcwBpAGcAbgBlAGQAIAB0AG8AIABiAGUAIAByAHUAbgAgAGEAcwAgAGEAIABXAGkAbgBkAG8AdwBzACAAUwBlAHIAdgBpAGMAZQAuAA=="));
			}
		}

		/// <summary>
		/// Starts the engine through OnStart, which only queues the start, then loops: each pass
		/// sleeps half a second, prints the monitor status and reads one command. Each recognised
		/// input calls the matching service callback, and anything else prints an error line. When
		/// the loop ends, the engine is stopped and the program waits for Enter.
		/// </summary>
		private static void RunInteractive(string[] args)
		{
			instance.OnStart (args);
			bool running = true;
			while (running)
			{
				Thread.Sleep(500);
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("PQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA="));
				Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
					NativeLoader.DecodeBase64Unicode("UwBlAHIAdgBpAGMAZQAgAHMAaQBtAHUAbABhAHQAZQBkAC4AIAAgAEMAdQByAHIAZQBuAHQAIABzAHQAYQB0AHUAcwA6ACAAewAwAH0A"),
					JobStatusMonitor.GetInstance().GetStatus()));
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("VQBzAGUAIAB0AGgAZQBzAGUAIABjAG8AbQBtAGEAbgBkAHMAIAB0AG8AIABzAGkAbQB1AGwAYQB0AGUAIABzAGUAcgB2AGkAYwBlACAAYwBvAG4AdAByAG8AbABsAGUAcgA6AA=="));
                Console.WriteLine(NativeLoader.DecodeBase64Unicode("MQA9AFMAdABhAHIAdAAgADIAPQBTAHQAbwBwACAAMwA9AFAAYQB1AHMAZQAgADQAPQBDAG8AbgB0AGkAbgB1AGUAIAA1AD0AUwBoAHUAdABkAG8AdwBuACAAbwByACAAagB1AHMAdAAgAHAAcgBlAHMAcwAgAFsARQBuAHQAZQByAF0AIAB0AG8AIABlAHgAaQB0AA=="));
				// A null from ReadLine, as at the end of redirected input, counts as empty and
				// ends the loop instead of spinning.
				string input = Console.ReadLine() ?? "";
				if (input == "")
					running = false;
				else if (input == NativeLoader.DecodeBase64Unicode("MQA="))
					instance.OnStart(args);
				else if (input == NativeLoader.DecodeBase64Unicode("MgA="))
					instance.OnStop();
				else if (input == NativeLoader.DecodeBase64Unicode("MwA="))
					instance.OnPause();
				else if (input == NativeLoader.DecodeBase64Unicode("NAA="))
					instance.OnContinue();
				else if (input == NativeLoader.DecodeBase64Unicode("NQA="))
					instance.OnShutdown();
				else
                    Console.WriteLine(NativeLoader.DecodeBase64Unicode("SQBuAHYAYQBsAGkAZAAgAGUAbgB0AHIAeQA="));
			}
            Console.WriteLine(NativeLoader.DecodeBase64Unicode("PQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA="));
            Console.WriteLine("");
			// Stop runs even if the user already stopped the engine; in that case
			// UnregisterEngineChannel finds no channel and only logs a warning.
			instance.OnStop();
			Thread.Sleep(500);
            Console.WriteLine(NativeLoader.DecodeBase64Unicode("PQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA9AD0APQA="));
            Console.Write(NativeLoader.DecodeBase64Unicode("UAByAGUAcwBzACAAWwBFAG4AdABlAHIAXQAgAHQAbwAgAGUAeABpAHQA"));
			Console.ReadLine();
		}

		/// <summary>
		/// The code to execute when the service is directed to start.
		/// </summary>
		/// <param name="args"></param>
		protected override void OnStart(string[] args)
		{
			//Spawn a Thread to handle the initialization
			//so that the SCM doesn't get mad at us
			ThreadPool.QueueUserWorkItem(StartWorker, args);
			return;
		}

		/// <summary>
		/// Shared by OnStart, through the thread pool with the args as state, and by the console
		/// test cycle, which calls it directly. The channel is registered only after the monitor's
		/// Start returns, so if Start throws, no channel is registered. Any exception is logged as
		/// event 2603 with its message and stack trace and is not rethrown.
		/// </summary>
		private static void StartWorker(object state)
		{
			try
			{
				LogEvent(2602, NativeLoader.DecodeBase64Unicode("UwBlAHIAdgBpAGMAZQAgAHMAdABhAHIAdABpAG4AZwAgAHUAcAAuAA=="));
				JobStatusMonitor.GetInstance().Start();
				RegisterEngineChannel();
				TraceLogger.FlushAll();
			}
			catch (Exception ex)
			{
				LogEvent(2603, NativeLoader.DecodeBase64Unicode("RgBhAGkAbABlAGQAIAB0AG8AIABzAHQAYQByAHQAOgAgAHsAMAB9AAoAewAxAH0A"), ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// The code to execute when the service is directed to stop.
		/// </summary>
		protected override void OnStop()
		{
			// Runs inline rather than queued, so stopping completes before OnStop returns.
			StopWorker(null);
		}

		/// <summary>
		/// Unregisters the channel first, then stops the monitor. ExitCode is 0 on success and 1 if
		/// any step throws, in which case event 2605 is logged with an empty message.
		/// </summary>
		private void StopWorker(object state)
		{
			try
			{
                LogEvent(2604, NativeLoader.DecodeBase64Unicode("UwBlAHIAdgBpAGMAZQAgAHMAdABvAHAAcABpAG4AZwAuAA=="));
				UnregisterEngineChannel();
				JobStatusMonitor.GetInstance().Stop();
				TraceLogger.FlushAll();
				this.ExitCode = 0;
            }
            catch
            {
				LogEvent(2605, "");
				this.ExitCode = 1;
            }
		}

		/// <summary>
		/// The code to execute when the service is directed to pause 
		/// </summary>
		protected override void OnPause()
		{
            // Queued so OnPause returns at once; the callback receives null state.
            ThreadPool.QueueUserWorkItem(new WaitCallback(PauseWorker));
        }

		/// <summary>
		/// Unlike stopping, pausing removes the channel but only pauses the monitor; ContinueWorker
		/// reverses both steps in the opposite order. Failures log event 2607 and are swallowed.
		/// </summary>
		private static void PauseWorker(object state)
		{
            try
            {
                LogEvent(2606, NativeLoader.DecodeBase64Unicode("UwBlAHIAdgBpAGMAZQAgAHAAYQB1AHMAaQBuAGcALgA="));
                UnregisterEngineChannel();
                JobStatusMonitor.GetInstance().Pause();
                TraceLogger.FlushAll();
            }
            catch
            {
                LogEvent(2607, "");
            }
        }

        /// <summary>
        /// The code to execute when the service is directed to continue after being paused.
        /// </summary>
        protected override void OnContinue()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(ContinueWorker));
		}

		/// <summary>
		/// Calls the same Start used at startup and then registers the channel again. If the
		/// channel is still registered, RegisterEngineChannel just logs event 509 and returns.
		/// </summary>
		private static void ContinueWorker(Object state)
		{
            try
            {
                LogEvent(2608, NativeLoader.DecodeBase64Unicode("UwBlAHIAdgBpAGMAZQAgAHIAZQBzAHUAbQBpAG4AZwAuAA=="));
                JobStatusMonitor.GetInstance().Start();
                RegisterEngineChannel();
                TraceLogger.FlushAll();
            }
            catch
            {
                LogEvent(2609, "");
            }
		}

		/// <summary>
		/// The code to execute when the system is shutting down.
		/// </summary>
		protected override void OnShutdown()
		{
            // Runs inline; the monitor is paused, as in PauseWorker, rather than stopped, and
            // ExitCode is left unchanged.
            try
            {
                LogEvent(2610, NativeLoader.DecodeBase64Unicode("UwBlAHIAdgBpAGMAZQAgAHMAaAB1AHQAdABpAG4AZwAgAGQAbwB3AG4ALgA="));
                UnregisterEngineChannel();
                JobStatusMonitor.GetInstance().Pause();
                TraceLogger.FlushAll();
            }
            catch
            {
                LogEvent(2611, "");
            }
        }

		/// <summary>
		/// Formats the message once with the invariant culture, then writes it to the trace logger
		/// and to the Windows event log, both with eventstr as the event id. Each write has its own
		/// empty catch, so a failure in one still lets the other run and neither write throws out
		/// of LogEvent; string.Format runs before either try.
		/// </summary>
		internal static void LogEvent(int eventstr, string fmt,params object[] srch)
		{
		    string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, fmt, srch);
            try
			{
				TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, eventstr, msg);
            }
			catch{}
			try
			{
				EventLog.WriteEntry(
					NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUA"),
					msg,
					System.Diagnostics.EventLogEntryType.Information,
					eventstr
                    );
			}
			catch{}
		}

		/// <summary>
		/// Looks up the engine channel by name; a null result means it isn't registered, which both
		/// RegisterEngineChannel and UnregisterEngineChannel use as their check.
		/// </summary>
		internal static IChannel GetChannel()
		{
            return ChannelServices.GetChannel(NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUA"));
		}

        /// <summary>
        /// Registers the engine channel at most once: if a channel with the same name exists, it
        /// logs event 509 and returns without changes.
        /// </summary>
        private static void RegisterEngineChannel()
        {
            IChannel existing = GetChannel();
            if (existing != null)
            {
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 509,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        NativeLoader.DecodeBase64Unicode("QwBoAGEAbgBuAGUAbAAgACgAewAwAH0AKQAgAHcAYQBzACAAYQBsAHIAZQBhAGQAeQAgAHIAZQBnAGkAcwB0AGUAcgBlAGQA"),
                        NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUA")));
                return;
            }
            // Properties for the binary server formatter sink provider that the channel uses to
            // deserialize incoming remoting messages.
            System.Collections.IDictionary props3 = new System.Collections.Hashtable();
            props3[NativeLoader.DecodeBase64Unicode("dAB5AHAAZQBGAGkAbAB0AGUAcgBMAGUAdgBlAGwA")] = "";
            props3[NativeLoader.DecodeBase64Unicode("aQBuAGMAbAB1AGQAZQBWAGUAcgBzAGkAbwBuAHMA")] = false;
            props3[""] = false;
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider(props3, null);
            // The name property uses the same string GetChannel looks up, which is what lets later
            // calls find and unregister this channel.
            System.Collections.IDictionary properties = new System.Collections.Hashtable();
            properties[NativeLoader.DecodeBase64Unicode("bgBhAG0AZQA=")] = NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUA");
            properties[""] = NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuAEUAbgBnAGkAbgBlAFAAbwByAHQA");
            properties[NativeLoader.DecodeBase64Unicode("YQB1AHQAaABvAHIAaQB6AGUAZABHAHIAbwB1AHAA")] = NativeLoader.DecodeBase64Unicode("RQB2AGUAcgB5AG8AbgBlAA==");
            properties[NativeLoader.DecodeBase64Unicode("ZQB4AGMAbAB1AHMAaQB2AGUAQQBkAGQAcgBlAHMAcwBVAHMAZQA=")] = false;
            System.Runtime.Remoting.Channels.Ipc.IpcServerChannel channel = new System.Runtime.Remoting.Channels.Ipc.IpcServerChannel(
               properties, provider);
            ChannelServices.RegisterChannel(channel, false);
            // RemoteEngine is published as a well-known singleton, so all clients talk to one
            // shared server object.
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteEngine),
                NativeLoader.DecodeBase64Unicode("UgBlAG0AbwB0AGUARQBuAGcAaQBuAGUALgByAGUAbQA="),
                System.Runtime.Remoting.WellKnownObjectMode.Singleton);

            // For diagnostics only: logs one event 501 per channel registered in the process,
            // listing the URIs of IPC server channels that have channel data.
            foreach (IChannel item in ChannelServices.RegisteredChannels)
            {

                System.Text.StringBuilder info = new StringBuilder();
                info.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    NativeLoader.DecodeBase64Unicode("RgBvAHUAbgBkACAAYwBoAGEAbgBuAGUAbAA6ACAAewAwAH0A"),
                    item.ChannelName));
                if (item is System.Runtime.Remoting.Channels.Ipc.IpcServerChannel)
                {
                    if (((System.Runtime.Remoting.Channels.Ipc.IpcServerChannel)(item)).ChannelData == null)
                    {
                        info.Append(NativeLoader.DecodeBase64Unicode("IABOAG8AIABjAGgAYQBuAG4AZQBsACAAZABhAHQAYQAgAGYAbwB1AG4AZAAuAA=="));
                    }
                    else
                    {
                        ChannelDataStore channelData = ((System.Runtime.Remoting.Channels.Ipc.IpcServerChannel)(item)).ChannelData as ChannelDataStore;
                        foreach (string uris in channelData.ChannelUris)
                        {
                            info.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                NativeLoader.DecodeBase64Unicode("IABGAG8AdQBuAGQAIAB1AHIAaQA6ACAAewAwAH0A"), uris));
                        }
                    }
                }
                else
                {
                    info.Append("");
                }
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 501, info.ToString());
            }
        }

        /// <summary>
        /// Unregistering when no channel exists is not an error; it logs warning 511 and returns,
        /// so stop, pause and shutdown can run in any order.
        /// </summary>
        private static void UnregisterEngineChannel()
        {
            IChannel channel = GetChannel();
            if (channel != null)
            {
                ChannelServices.UnregisterChannel(channel);
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Information, 510, NativeLoader.DecodeBase64Unicode("QwBoAGEAbgBuAGUAbAAgAFUAbgByAGUAZwBpAHMAdABlAHIAOgAgAFMAdQBjAGMAZQBzAHMAZgB1AGwA"));
            }
            else
            {
                TraceLogger.LogEventWithMessage(NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA"), TraceEventType.Warning, 511, NativeLoader.DecodeBase64Unicode("QwBoAGEAbgBuAGUAbAAgAFUAbgByAGUAZwBpAHMAdABlAHIAOgAgAEYAQQBJAEwARQBEAA=="));
            }
        }
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed first, then the base service.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CanPauseAndContinue = true;
			this.CanShutdown = true;
            this.ServiceName = string.Empty;
        }

        #endregion
    }
}
