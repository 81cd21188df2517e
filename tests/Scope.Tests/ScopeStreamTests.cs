/*
 * Streams one drive parameter from a simulated drive on the local machine into a SeriesDataSet
 * whose start trigger fires on a value, and separately checks a stop trigger's duration. The
 * streaming test moves batches from Consumer's queue into the set on the test thread. After three
 * batches it raises the parameter from 0 to 100. The loop ends when the set reports the trigger
 * hit, when an error is reported, or after 20 seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Comms.Tests;
using DriveSimulator;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Scope;
using Xunit;

namespace Scope.Tests
{
    /// <summary>
    /// A parameter streamed from the drive stand-in by 039's comms provider into a series data set with a
    /// start trigger, as the scope control joins them (it queues what the provider delivers and drains the
    /// queue into the set on its own thread). The stand-in has no embedded scope, so the provider falls
    /// back to eCMP reads.
    /// </summary>
    public class ScopeStreamTests
    {
        /// <summary>
        /// The menu and parameter of the streamed value; the test writes them on the simulated
        /// drive and names them in the data id.
        /// </summary>
        private const int Menu = 20, Parameter = 5;

        private sealed class Consumer : ISeriesDataConsumer
        {
            /// <summary>
            /// BlockingCollection lets the provider's thread add batches while the test loop waits
            /// on TryTake with a timeout.
            /// </summary>
            public readonly BlockingCollection<List<SeriesDataValues>> Batches = new BlockingCollection<List<SeriesDataValues>>();
            public StopRecordingReason? Error;

            /// <summary>
            /// Each call becomes one queued batch, copied into a list.
            /// </summary>
            public void ConsumeDataValues(IEnumerable<SeriesDataValues> dataValues) => Batches.Add(new List<SeriesDataValues>(dataValues));

            /// <summary>
            /// Only the latest error is kept, and any non-null value ends the test loop.
            /// </summary>
            public void IndicateError(StopRecordingReason error) => Error = error;
        }

        [Fact]
        public void StreamedTrace_StartsWhenTheValueRisesThroughTheTrigger()
        {
            XDisplay.Ensure();
            SlowLink.Timeouts();
            // The using block disposes the simulated drive even when an assert fails.
            using (var drive = new Drive(DriveFixture.FreePort(), "1234567890", "Drive stand-in"))
            {
                drive.Set(Menu, Parameter, 0);
                drive.Start();
                CommsAddress address = CommsAddress.CreateIPAddress("127.0.0.1", 0, drive.Port);
                // The same id serves as the series' data id and as the trigger's source, so the
                // trigger watches the streamed series.
                var id = new ParameterDataID { Parameter = new ParameterRecorderDefinition { Menu = Menu, Parameter = Parameter }, SpecificBit = -1, Address = address };
                var set = new SeriesDataSet(1000)
                {
                    StartTrigger = new StartTrigger { TriggerMode = StartTriggerMode.StartOnSeriesValue, StartOnSeriesDataId = id, StartOnSeriesValue = 50 },
                };
                set.AddSeries(new SeriesDefinition { DataId = id, Enabled = true });
                bool waiting = false, started = false;
                set.WaitingForStartTrigger += (s, e) => waiting = true;
                set.StartConditionMet += (s, e) => started = e.TriggerHit;

                var consumer = new Consumer();
                var provider = new ECMPCommunicationsProvider();
                // Starts streaming into consumer in the background; the finally block stops it
                // even when an assert fails.
                provider.StartProvidingValuesFor(new CommsSeriesAddress(address), new ConnectionSettings(address), consumer, 4, new List<SeriesDataID> { id });
                try
                {
                    DateTime end = DateTime.Now.AddSeconds(20);
                    int batches = 0;
                    // Each TryTake waits at most 200 ms, so the deadline and the error are checked
                    // often even when no data arrives.
                    while (!started && DateTime.Now < end && consumer.Error == null)
                    {
                        if (consumer.Batches.TryTake(out List<SeriesDataValues> batch, 200))
                        {
                            set.ProcessSeriesDataValues(batch);
                            // After three batches the value is still 0, below the trigger level of
                            // 50, so the set must be waiting; setting 100 lets the next values
                            // rise through 50.
                            if (++batches == 3)
                            {
                                Assert.True(waiting);
                                Assert.False(started);
                                drive.Set(Menu, Parameter, 100);
                            }
                        }
                    }
                }
                finally
                {
                    provider.StopProvidingValues();
                }
                // These are checked only after the provider has stopped, so a failed assert leaves
                // no stream running.
                Assert.Null(consumer.Error);
                Assert.True(started);
            }
        }

        [Fact]
        public void StopAfterDuration_SetInSecondsAsTheTriggersTabBindsIt_StopsTheTraceThen()
        {
            var stop = new StopTrigger { TriggerMode = StopTriggerMode.StopAfterDuration, StopAfterDurationSeconds = 2 };
            // With StopAfterDurationSeconds set to 2, a first argument of 1999 leaves the trace
            // running and 2000 stops it, so the duration is compared in thousandths.
            Assert.False(stop.Triggered(1999, 0));
            Assert.True(stop.Triggered(2000, 0));
        }
    }
}
