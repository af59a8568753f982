/*
 * Declares the callback shape for handlers that receive a list of JobGetDataLog entries.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
    public delegate void ProgressEventHandler(List<JobGetDataLog> logList);
}
