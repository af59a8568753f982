/*
 * Walks a list of data-fetch log entries, pausing one second per entry, stamping each with the
 * current time and raising ProgressEvent with the whole list after every stamp.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using System.Threading;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
    public class EventLog
    {
        public event ProgressEventHandler ProgressEvent;

        public void Run(List<JobGetDataLog> logList)
        {
            foreach (JobGetDataLog m in logList)
            {
                // Blocks the calling thread, so a list of n entries takes at least n seconds.
                Thread.Sleep(1000);
                m.LastGetDataTime = DateTime.Now;
                this.ProgressEvent(logList);
            }
        }
    }
}
