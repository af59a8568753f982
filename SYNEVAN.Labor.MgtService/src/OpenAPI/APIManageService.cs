/*
 * Keeps a local labor-management store in step with a remote open API by downloading reference and
 * project data into local services and uploading records that were changed locally. GetData is the
 * entry for downloads. It turns a job-log key into one handler and passes along the previous
 * LastGetDataTime as the request TimeStamp. Each download handler posts to an API method, writes
 * the rows through a service, and stores a new watermark and row count with JobGetDataLogDA. It
 * clears the IsDownloading flag on the shared GlobalData log entry in a finally block. Each upload
 * method sends rows that are not yet uploaded, stamped with the current project code, and flags a
 * row only after the API answers with code "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using System.Configuration;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
	/// <summary>
	/// Every member is static and the class has no fields of its own. Handlers share state only
	/// through GlobalData (ProjectInfo, JobGetDataLogList, photo paths, door config) and the
	/// resolved services, so they can be called in any order once GlobalData.ProjectInfo is set.
	/// </summary>
	public class APIManageService
	{
		#region 更新所有数据
		/// <summary>
		/// 从集团获取基础数据，并记录刷新日志
		/// </summary>
		public static void GetData(JobGetDataLog log)
		{
			// The previous fetch time is read as text before it is overwritten, so the handler
			// asks for changes since the last run while the log already records this run as
			// started now.
			var lastTimeStamp = log.LastGetDataTime.ToString();
			log.LastGetDataTime = DateTime.Now;

			// The key is upper-cased and trimmed, so a log entry with DataKey " GetProject " still
			// reaches GetProject. A key with no matching case does nothing and leaves
			// IsDownloading as it was.
			switch (log.DataKey.ToUpper().Trim())
			{
				case "PROJECTMASTER":
					GetProjectMaster();
					break;
				case "WORKTYPEDICTLIST":
					GetWorkTypeDictList(lastTimeStamp);
					break;
				case "COMMONDICTTYPELIST":
					GetCommonDictTypeList(lastTimeStamp);
					break;
				case "COMMONDICTLIST":
					GetCommonDictList(lastTimeStamp);
					break;
				case "COMMONCONFIGLIST":
					GetCommonConfigList();
					break;
				case "AREALIST":
					GetAreaList(lastTimeStamp);
					break;
				case "SUBCONTRACTORLIST":
					GetSubcontractorList();
					break;
				case "WORKERINFOLIST":
					GetWorkerInfoList(lastTimeStamp);
					break;
				case "WORKERBLACKLISTS":
					GetWorkerBlackLists(lastTimeStamp);
					break;
				case "GETPROJECTPAYROLL":
					GetProjectPayRoll(lastTimeStamp);
					break;
				case "GETPROJECTPAYROLLDETAIL":
					GetProjectPayRollDetail(lastTimeStamp);
					break;
				case "GETTEAMINFOLIST":
					GetTeamInfoList(lastTimeStamp);
					break;
				case "GETTEAMMEMBERINFOLIST":
					GetTeamMemberInfoList(lastTimeStamp);
					break;
				case "GETPROJECTTRAINING":
					GetProjectTraining(lastTimeStamp);
					break;
                case "GETWORKERBADRECORDS":
                    GetWorkerBadRecords(lastTimeStamp);
                    break;
                case "GETWORKERGOODRECORDS":
                    GetWorkerGoodRecords(lastTimeStamp);
                    break;
                case "GETTEAMBADRECORDS":
                    GetTeamBadRecords(lastTimeStamp);
                    break;
                case "GETTEAMGOODRECORDS":
                    GetTeamGoodRecords(lastTimeStamp);
                    break;
                case "GETCANCELCARDRECORDS":
                    GetCancelCardRecords(lastTimeStamp);
                    break;
                case "GETPROJECTSUBCONTRACTOR":
                    GetProjectSubContractor(lastTimeStamp);
                    break;
                case "GETPROJECT":
                    GetProject(lastTimeStamp);
                    break;
            }
		}
        //获取及更新犯规记录
        public static void GetTeamBadRecords(string lastTimeStamp)
        {
            // The project-scoped handlers in this group return before touching any log entry when
            // no project is loaded. Handlers further down read GlobalData.ProjectInfo without this
            // check.
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetTeamBadRecords";
            // GetDataLog matches the key against GlobalData.JobGetDataLogList without regard to
            // case. It returns null when no entry matches, and the finally block below writes
            // through this reference.
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<TeamBadRecords>>("Project.GetTeamBadRecords", requestData);
                // In this group a response that is null or has a code other than "0" is skipped
                // quietly. No exception is raised and the watermark is left unchanged, so the next
                // run asks again from the same TimeStamp.
                if (response != null && response.code == "0")
                {
                    var dataCount = 0;
                    if (response.data != null && response.data.Any())
                    {
                        var data = response.data;
                        TeamBadRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamBadRecordsService>();
                        service.DownloadTeamBadRecords(data);

                        // The logged count is every Normal-status row now stored locally, not only
                        // the rows in this response.
                        var dbData = service.LoadTeamBadRecordsByStatus(Entity.Status.Normal);
                        dataCount = dbData?.Count ?? 0;
                        log.DataCount = dataCount;

                        // Each record's EditDate is used, or its InDate when EditDate is null, and
                        // the latest value is moved one second later. For example, EditDate
                        // 10:00:05 on one row and InDate 10:00:07 on a row with no EditDate give
                        // 10:00:07, which is stored as 10:00:08.
                        var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
                        JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp, dataCount);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so callers still see API or database
                // failures. The finally block runs first and clears IsDownloading.
                throw;
            }
            finally
            {
                // IsDownloading is reset on success, on an empty result and on failure alike, so a
                // later job is not blocked by a flag left set.
                log.IsDownloading = false;
            }
        }
        //获取及更新奖励记录
        public static void GetTeamGoodRecords(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetTeamGoodRecords";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<TeamGoodRecords>>("Project.GetTeamGoodRecords", requestData);
                if (response != null && response.code == "0")
                {
                    var dataCount = 0;
                    if (response.data != null && response.data.Any())
                    {
                        var data = response.data;
                        TeamGoodRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamGoodRecordsService>();
                        service.DownloadTeamGoodRecords(data);

                        // The steps match GetTeamBadRecords: download, count the Normal rows, then
                        // store the watermark as the newest EditDate or InDate plus one second.
                        var dbData = service.LoadTeamGoodRecordsByStatus(Entity.Status.Normal);
                        dataCount = dbData?.Count ?? 0;
                        log.DataCount = dataCount;

                        var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
                        JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp, dataCount);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
        //获取及更新工人奖励記錄
        public static void GetWorkerGoodRecords(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetWorkerGoodRecords";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<WorkerGoodRecords>>("Project.GetWorkerGoodRecords", requestData);
                if (response != null && response.code == "0")
                {
                    var dataCount = 0;
                    if (response.data != null && response.data.Any())
                    {
                        WorkerGoodRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerGoodRecordsService>();
                        var data = response.data;
                        service.DownloadWorkerGoodRecords(data);

                        // The count here comes from GetWorkerGoodRecords without a status filter,
                        // unlike the team record handlers, which count only Normal rows.
                        var dbData = service.GetWorkerGoodRecords();
                        dataCount = dbData?.Count ?? 0;
                        log.DataCount = dataCount;

                        var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
                        JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp, dataCount);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
        //获取及更新项目信息
        public static void GetProject(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetProject";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                // The whole project list is fetched for the current project code, along with the
                // previous fetch time.
                var response = APIHelper.Post<object, List<Project>>("Project.GetProjectService", requestData);
                if (response != null && response.code == "0")
                {
                    ProjectService service = SYNEVAN.Utility.ServiceHelper.GetService<ProjectService>();
                    // If the response is successful but empty, the watermark becomes the current
                    // time plus one second and the count is still refreshed. So the log moves
                    // forward even when nothing is returned.
                    DateTime maxTimeStamp = DateTime.Now;
                    if (response.data != null && response.data.Any())
                    {
                        var dataList = response.data;
                        // Existing project rows are deleted before the new list is inserted. Local
                        // project data is therefore replaced, not merged, and this happens only
                        // when the API returned at least one row.
                        service.DeleteProject();               
                        service.DownloadProject(dataList);

                        maxTimeStamp = dataList.Max(x => x.EditDate ?? x.InDate);
                    }

                    log.DataCount = service.GetProjectCount();
                    JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp.AddSeconds(1), log.DataCount);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
        //获取及更新项目分包关系信息
        public static void GetProjectSubContractor(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetProjectSubContractor";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<Project_SubContractor>>("Project.GetProjectSubContractorService", requestData);
                if (response != null && response.code == "0")
                {
                    Project_SubContractorService service = SYNEVAN.Utility.ServiceHelper.GetService<Project_SubContractorService>();                    
                    if (response.data != null && response.data.Any())
                    {
                        var dataList = response.data;
                        // As with GetProject, the local table is emptied and refilled only when
                        // the response holds rows. An empty successful response leaves both the
                        // table and the log unchanged.
                        service.DeleteProjectSubContractor();
                        service.DownloadProjectSubContractor(dataList);

                        var maxTimeStamp = dataList.Max(x => x.EditDate ?? x.InDate);
                        log.DataCount = service.GetProjectSubContractorCount();                                          
                        JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp.AddSeconds(1), log.DataCount);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
        //获取及更新取消卡片记录
        public static void GetCancelCardRecords(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetCancelCardRecords";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<CancelCardRecords>>("Project.GetCancelCardRecords", requestData);
                if (response != null && response.code == "0")
                {
                    CancelCardRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<CancelCardRecordsService>();
                    if (response.data != null && response.data.Any())
                    {
                        var dataList = response.data;
                        // Cancel-card records are added through DownloadCancelCardRecords with no
                        // delete first, so rows from earlier runs stay in place.
                        service.DownloadCancelCardRecords(dataList);

                        var maxTimeStamp = dataList.Max(x => x.EditDate ?? x.InDate);
                        log.DataCount = service.GetCancelCardRecordsCount();                        
                        JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp.AddSeconds(1), log.DataCount);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
        //获取及更新工人犯规记录
        public static void GetWorkerBadRecords(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo == null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetWorkerBadRecords";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<WorkerBadRecords>>("Project.GetWorkerBadRecord", requestData);
                if (response != null && response.code == "0")
                {
                    WorkerBadRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerBadRecordsService>();                    
                    if (response.data != null && response.data.Any())
                    {
                        // Rows are inserted or updated through the service. The watermark uses
                        // EditDate.Value directly, with no InDate fallback like the other
                        // handlers.
                        service.InsertOrUpdateWorkerBadRecords(response.data);

                        var maxTimeStamp = response.data.Max(x => x.EditDate.Value);
                        var dataCount = service.GetBadRecordsCount();
                        log.DataCount = dataCount;
                        JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp.AddSeconds(1), dataCount);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
        //获取及更新项目培训记录
        public static void GetProjectTraining(string lastTimeStamp)
        {
            if (GlobalData.ProjectInfo==null || string.IsNullOrEmpty(GlobalData.ProjectInfo.ProjectCode)) return;

            var dataKey = "GetProjectTraining";
            var log = GetDataLog(dataKey);

            try
            {
                var requestData = new
                {
                    ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                    TimeStamp = lastTimeStamp
                };

                var response = APIHelper.Post<object, List<ProjectTraining>>("Project.GetProjectTraining", requestData);
                if (response != null && response.code == "0")
                {
                    var dataCount = 0;
                    if (response.data != null && response.data.Any())
                    {
                        ProjectTrainingService service = SYNEVAN.Utility.ServiceHelper.GetService<ProjectTrainingService>();
                        List<ProjectTraining> data = response.data;

                        if (data.Any())
                        {
                            // Every downloaded training row is marked Readonly before it is
                            // stored. This is the same flag value dealWithWorkerInfo gives
                            // downloaded workers, which separates them from rows created locally.
                            data.ForEach(item =>
                            {
                                item.UploadFlag = UploadFlag.Readonly;
                            });

                            // The watermark is computed before the insert, but it is stored only
                            // after the insert and the count have both succeeded.
                            var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
                            service.InserDownloadData(data);

                            var dbData = service.LoadProjectTraining(Entity.Status.Normal);
                            dataCount = dbData == null ? 0 : dbData.Count;
                            log.DataCount = dataCount;
                            JobGetDataLogDA.UpdateJobGetDataLog(dataKey, maxTimeStamp, dataCount);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                log.IsDownloading = false;
            }
        }
		//更新区域数据字典
		public static void GetAreaList(string lastTimeStamp)
		{
			// From here on each handler reads its log entry by a fixed key that matches its
			// GetData case, such as "AreaList" for "AREALIST". A failed response is turned into a
			// BusinessException instead of being ignored.
			var log = GetDataLog("AreaList");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp
				};
				var response = APIHelper.Post<object, List<Area>>("Common.GetAreaList", requestData);
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						AreaService service = SYNEVAN.Utility.ServiceHelper.GetService<AreaService>();
						// Areas are written in one batch insert-or-update, and the logged count is
						// the total number of local areas afterwards.
						service.BatchInsertOrUpdateArea(data);

						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						log.DataCount = service.GetAreaCount();
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					// A null response or any code other than "0" throws a BusinessException that
					// carries the API message, or a default message when there is none.
					// IsDownloading is still cleared by the finally block.
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新系统配置
		public static void GetCommonConfigList()
		{
			var log = GetDataLog("CommonConfigList");
			try
			{
				// This request carries only the contractor code and no TimeStamp, so every run
				// downloads the full configuration list for that contractor.
				var requestData = new
				{
					ContractorCode = GlobalData.ProjectInfo.ContractorCode
				};
				var response = APIHelper.Post<object, List<CommonConfig>>("Project.GetContractorProjectConfig", requestData);
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						CommonConfigService service = SYNEVAN.Utility.ServiceHelper.GetService<CommonConfigService>();
						foreach (var item in data)
						{
							// Each configuration row is upserted on its own. The count is taken
							// once the loop has finished.
							service.InsertOrUpdateCommonConfig(item);
						}
						log.DataCount = service.GetCommonConfigCount();
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新通用字典
		public static void GetCommonDictList(string lastTimeStamp)
		{
			var log = GetDataLog("CommonDictList");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp
				};
				var response = APIHelper.Post<object, List<CommonDict>>("Common.GetCommonDictList", requestData);
				CommonDicService service = SYNEVAN.Utility.ServiceHelper.GetService<CommonDicService>();
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						foreach (var item in data)
						{
							// Dictionary entries are upserted one at a time. The logged count is
							// the total in the local store, not the size of this response.
							service.InsertOrUpdateCommonDict(item);
						}
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						log.DataCount = service.GetCommonDictCount();
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新通用字典类别
		public static void GetCommonDictTypeList(string lastTimeStamp)
		{
			var log = GetDataLog("CommonDictTypeList");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp
				};
				var response = APIHelper.Post<object, List<CommonDictType>>("Common.GetCommonDictTypeList", requestData);
				if (response != null && response.code == "0")
				{
					CommonDicService service = SYNEVAN.Utility.ServiceHelper.GetService<CommonDicService>();
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						foreach (var item in data)
						{
							// Dictionary types are upserted here and dictionary entries in
							// GetCommonDictList. These are separate jobs, and the code does not
							// make one wait for the other.
							service.InsertOrUpdateCommonDictType(item);
						}
					    var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
                        log.DataCount = service.GetCommonDictTypeCount();
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新项目信息
		public static void GetProjectMaster()
		{
			var log = APIManageService.GetDataLog("ProjectMaster");
			try
			{
				var requestData = new
				{
					ProjectCode = GlobalData.ProjectInfo.ProjectCode
				};
				// The response is a single ProjectMaster object, not a list, and no TimeStamp is
				// sent, so the master record is fetched in full each time.
				var response = APIHelper.Post<object, ProjectMaster>("Project.GetProjectMaster", requestData);
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null)
					{
						SYNEVAN.Utility.ServiceHelper.GetService<ProjectMasterService>().UpdateProjectMasterInfo(data);
                        log.DataCount = 1;
						// With only one record and no timestamp to take from it, the log stores
						// the entry's own LastGetDataTime and a count of 1.
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, log.LastGetDataTime, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新工资单
		public static void GetProjectPayRoll(string lastTimeStamp)
		{
			var log = GetDataLog("GetProjectPayRoll");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp,
					ProjectCode = GlobalData.ProjectInfo.ProjectCode
				};

				var response = APIHelper.Post<object, List<PayRoll>>("Project.GetProjectPayRoll", requestData);
				PayRollService service = SYNEVAN.Utility.ServiceHelper.GetService<PayRollService>();
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count != 0)
					{
						foreach (var item in data)
						{
							// A payroll row is updated when a local row with the same SysNo exists
							// and inserted otherwise. Sending the same batch twice therefore
							// leaves one row per SysNo.
							if (service.ExistBySysNo(item.SysNo))
							{
								service.UpdatePayRoll(item);
							}
							else
							{
								service.InsertPayRoll(item);
							}
						}

						log.DataCount = service.GetCount();
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新工资单明细
		public static void GetProjectPayRollDetail(string lastTimeStamp)
		{
			var log = GetDataLog("GetProjectPayRollDetail");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp,
					ProjectCode = GlobalData.ProjectInfo.ProjectCode
				};

				var response = APIHelper.Post<object, List<PayRollDetail>>("Project.GetProjectPayRollDetail", requestData);
				PayRollDetailService service = SYNEVAN.Utility.ServiceHelper.GetService<PayRollDetailService>();
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count != 0)
					{
						foreach (var item in data)
						{
							// Here SysNo is nullable and read with .Value, so each downloaded
							// detail row is expected to carry one. The upsert works the same way
							// as for payroll headers.
							if (service.ExistBySysNo(item.SysNo.Value))
							{
								service.UpdatePayRollDetail(item);
							}
							else
							{
								service.InsertPayRollDetail(item);
							}
						}

						log.DataCount = service.GetCount();
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新项目分包商信息
		public static void GetSubcontractorList()
		{
			var log = APIManageService.GetDataLog("SubcontractorList");
			try
			{
				var requestData = new
				{
					ProjectCode = GlobalData.ProjectInfo.ProjectCode
				};
				var response = APIHelper.Post<object, List<SubContractorInfo>>("Project.GetSubcontractorList", requestData);
				if (response != null && response.code == "0")
				{
					SubContractorInfoService service = SYNEVAN.Utility.ServiceHelper.GetService<SubContractorInfoService>();
					var data = response.data;
					// All local subcontractors are deleted before the data is checked. A
					// successful response with no rows leaves the table empty and does not update
					// the log.
					service.DeleteAllSubContractorInfo();
					if (data != null && data.Count > 0)
					{
						service.BatchInsertSubContractorInfo(data);
						var dataCount = service.GetAllSubContractorInfoListCount();
						log.DataCount = dataCount;
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新班组信息
		public static void GetTeamInfoList(string lastTimeStamp)
		{
			var log = GetDataLog("GetTeamInfoList");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp,
					ProjectCode = GlobalData.ProjectInfo.ProjectCode
				};
				var response = APIHelper.Post<object, List<TeamMaster>>("Project.GetTeamMaster", requestData);
				TeamMasterService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamMasterService>();
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						foreach (var item in data)
						{
							// Team rows are upserted one at a time. The count afterwards is the
							// total number of teams stored locally.
							service.InsertOrUpdateTeamMaster(item);
						}
						log.DataCount = service.GetTeamMasterCount();
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
        //更新班组成员信息
        public static void GetTeamMemberInfoList(string lastTimeStamp)
		{
			var log = GetDataLog("GetTeamMemberInfoList");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp,
					ProjectCode = GlobalData.ProjectInfo.ProjectCode
				};
				var response = APIHelper.Post<object, List<TeamMember>>("Project.GetTeamMember", requestData);
				TeamMemberService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamMemberService>();
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						foreach (var item in data)
						{
							// Team members follow the same upsert-then-count pattern as teams,
							// using the member endpoint and the member service.
							service.InsertOrUpdateTeamMember(item);
						}
						log.DataCount = service.GetTeamMemberCount();
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新工人黑名单
		public static void GetWorkerBlackLists(string lastTimeStamp)
		{
			var log = GetDataLog("WorkerBlackLists");
			try
			{				
				// Paging starts at page 0 with 20 rows per page. The helper writes each page as it
				// arrives and returns the newest EditDate it saw as text.
				var requestMaxTimeStamp = RequestAllWorkerBlackLists(0, 20, lastTimeStamp);
				// An empty result, or a result whose last page gave no timestamp, leaves the log
				// untouched. Otherwise the text is parsed and moved one second later to become the
				// watermark.
				if (!string.IsNullOrWhiteSpace(requestMaxTimeStamp))
				{
                    log.DataCount = SYNEVAN.Utility.ServiceHelper.GetService<WorkerBlackListService>().GetWorkerBlackListCount();
                    JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, DateTime.Parse(requestMaxTimeStamp).AddSeconds(1), log.DataCount);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		//更新工人信息
		public static void GetWorkerInfoList(string lastTimeStamp)
		{
			var log = GetDataLog("WorkerInfoList");
			try
			{
				// The helper pages through worker data and returns the watermark in Item2. When no
				// records come back, Item2 is the parsed incoming TimeStamp, so the log is updated
				// on every successful run.
				var requestMaxTimeStamp = RequestAllWorkerInfo(0, 20, lastTimeStamp);
				log.DataCount = SYNEVAN.Utility.ServiceHelper.GetService<WorkerMasterService>().GetWorkerCount();
				JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, requestMaxTimeStamp.Item2, log.DataCount);
			}
			finally
            {
                log.IsDownloading = false;
            }
		}
		//更新工种字典
		public static void GetWorkTypeDictList(string lastTimeStamp)
		{
			var log = GetDataLog("WorkTypeDictList");
			try
			{
				var requestData = new
				{
					TimeStamp = lastTimeStamp
				};
				var response = APIHelper.Post<object, List<WorkTypeDict>>("Common.GetWorkTypeDictList", requestData);
				if (response != null && response.code == "0")
				{
					var data = response.data;
					if (data != null && data.Count > 0)
					{
						WorkTypeDictService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkTypeDictService>();
						foreach (var item in data)
						{
							// Downloaded work types are mapped to themselves by copying
							// WorkTypeCode into PlatformWorkTypeCode. The lookups in
							// UploadWorkerProjectInfo and dealWithWorkerInfo translate codes
							// through that field.
							item.PlatformWorkTypeCode = item.WorkTypeCode;
                            service.InsertOrUpdateWorkTypeDict(item);						
						}
						var maxTimeStamp = data.Max(x => x.EditDate ?? x.InDate).AddSeconds(1);
						log.DataCount = service.GetWorkTypeDictCount();
						JobGetDataLogDA.UpdateJobGetDataLog(log.DataKey, maxTimeStamp, log.DataCount);
					}
				}
				else
				{
					throw GetRespException(response);
				}
			}
			finally
			{
				log.IsDownloading = false;
			}
		}
		#endregion

		#region 上传全部记录
		//上传工人头像
		public static void UploadHeadImage()
		{
			WorkerMasterService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerMasterService>();
			var dataList = service.GetAllNotUploadHeadImageWorkerMaster();

			// Each worker whose head image has not been uploaded is handled separately. A missing
			// file or a failed post skips that worker without stopping the loop, and it is offered
			// again next time.
			if (dataList != null)
			{
				foreach (WorkerMaster data in dataList)
				{
					// The image name is joined to GlobalData.PhotoIDCardPath. A null name is
					// treated as empty, so the path becomes the directory itself, and the Exists
					// check below then skips it.
					var filePath = System.IO.Path.Combine(GlobalData.PhotoIDCardPath, data.HeadImageName ?? "");
					if (string.IsNullOrWhiteSpace(filePath)) { continue; }
					var fileInfo = new System.IO.FileInfo(filePath);
					if (!fileInfo.Exists) { continue; }

					string fileContent = null;
					// The image is loaded through System.Drawing and saved again in its own
					// RawFormat to a memory stream, and the bytes are sent as a Base64 string.
					using (System.Drawing.Image img = System.Drawing.Image.FromFile(filePath))
					{
						using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
						{
							img.Save(stream, img.RawFormat);
							var fileBytes = stream.ToArray();
							fileContent = System.Convert.ToBase64String(fileBytes);
						}
					}
					if (string.IsNullOrWhiteSpace(fileContent)) { continue; }
					var requestData = new
					{
						FileName = fileInfo.Name,
						FileContent = fileContent,
						FileType = WorkerHeadImageType.HeadImage
					};
					var response = APIHelper.Post<object, WorkerHeadImageResponse>("Project.UploadWorkerHeadImage", requestData);
					if (response != null && response.code == "0")
					{
						var responseData = response.data;
						if (responseData != null)
						{
							data.HeadImagePath = responseData.FilePath;
							service.UpdateWorkerMasterHeadImagePath(data);
							// On success the server's file path is stored on the worker first, and
							// then the head-image flag is set using the ID card type and number,
							// not a row id.
							service.UpdateWorkerMasterUploadFlagHeadImage((int)data.IDCardType, data.IDCardNumber);
						}
					}
				}
			}
		}
		//上传工资单
		public static void UploadPayRoll()
		{
			PayRollService service = SYNEVAN.Utility.ServiceHelper.GetService<PayRollService>();
			var dataList = service.GetAllNotUploadPayRoll();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					// Each payroll row is posted on its own with the current project code. Only a
					// code "0" reply flags it by DataID, so rows that failed are sent again on the
					// next run.
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadPayRoll", data);
					if (response != null && response.code == "0")
					{
						service.UpdatePayRollUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传工资单明细
		public static void UploadPayRollDetail()
		{
			PayRollDetailService service = SYNEVAN.Utility.ServiceHelper.GetService<PayRollDetailService>();
			var dataList = service.GetAllNotUploadPayRollDetail();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					// InDate is set to the moment of upload before the detail row is posted. The
					// response check and the flag by DataID work as they do for payroll headers.
					data.InDate = DateTime.Now;
					var response = APIHelper.Post<PayRollDetail, ResponseInfo>("Project.UploadPayRollDetail", data);
					if (response != null && response.code == "0")
					{
						service.UpdatePayRollDetailUploadFlag(data.DataID);
					}
				});

			}
		}
		//上传培训记录
		public static void UploadProjectTraining()
		{
			ProjectTrainingService service = SYNEVAN.Utility.ServiceHelper.GetService<ProjectTrainingService>();
			var dataList = service.GetAllNotUploadProjectTraining();
			if (dataList != null)
			{
				CommonDicService commonDicService = SYNEVAN.Utility.ServiceHelper.GetService<CommonDicService>();
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					// 赋值TrainingTypeName
					CommonDict commonDict = commonDicService.LoadCommonDict(data.TrainingTypeSysNo);
					// The training type name is looked up by TrainingTypeSysNo just before
					// sending. When no dictionary entry is found, the row keeps whatever name it
					// already had.
					if (commonDict != null)
					{
						data.TrainingTypeName = commonDict.DictName;
					}
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadProjectTraining", data);
					if (response != null && response.code == "0")
					{
						service.UpdateProjectTrainingUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传班组犯规记录
		public static void UploadTeamBadRecords()
		{
			TeamBadRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamBadRecordsService>();
			var dataList = service.GetAllNotUploadTeamBadRecords();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadTeamBadRecords", data);
					if (response != null && response.code == "0")
					{
						service.UpdateTeamBadRecordsUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传班组奖励记录
		public static void UploadTeamGoodRecords()
		{
			TeamGoodRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamGoodRecordsService>();
			var dataList = service.GetAllNotUploadTeamGoodRecords();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadTeamGoodRecords", data);
					if (response != null && response.code == "0")
					{
						service.UpdateTeamGoodRecordsUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传班组
		public static void UploadTeamMaster()
		{
			TeamMasterService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamMasterService>();
			var dataList = service.GetAllNotUploadTeamMaster();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadTeamMaster", data);
					if (response != null && response.code == "0")
					{
						service.UpdateTeamMasterUploadFlag(data.DataID);
					}
					else if (response != null)
					{
						// For team masters a failed reply is written to the log. The row stays
						// unflagged and is tried again on the next run.
						Logger.WriteLog(response.message);
					}
				});
			}
		}
		//上传班组人员
		public static void UploadTeamMember()
		{
			TeamMemberService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamMemberService>();
			var dataList = service.GetAllNotUploadTeamMember();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					data.InDate = DateTime.Now;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadTeamMember", data);
					if (response != null && response.code == "0")
					{
						service.UpdateTeamMemberUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传班组评价
		public static void UploadTeamReview()
		{
			TeamReviewService service = SYNEVAN.Utility.ServiceHelper.GetService<TeamReviewService>();
			var dataList = service.GetAllNotUploadTeamReview();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadTeamReview", data);
					if (response != null && response.code == "0")
					{
						service.UpdateTeamReviewUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传考勤数据
		public static void UploadWorkerAttendance()
		{			
			var count = ConfigurationManager.AppSettings["AttendanceBatchWorkerCount"];
			int batchWorkerCount;
			// The setting limits how many workers, not rows, are sent in one call. A missing or
			// non-numeric value falls back to 100.
			if (!int.TryParse(count, out batchWorkerCount))
			{
				batchWorkerCount = 100;
			}

			WorkerAttendanceService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerAttendanceService>();
			var dataList = service.GetAllNotUploadWorkerAttendance();

			var uploadList = new List<WorkerAttendance>();

			// Rows are grouped by ID card type and number, and only the first batchWorkerCount
			// groups are taken. For example, with a setting of 50 and 70 workers pending, 50
			// workers' rows go now and 20 wait for the next run.
			var groups = dataList.GroupBy(x => new
					{
						x.IDCardType,
						x.IDCardNumber
					}).Take(batchWorkerCount);
			if (groups != null && groups.Count() > 0)
			{
				foreach (var group in groups)
				{
					var tempList = group.ToList();
					// Entry punches are sorted oldest first and exit punches newest first, because
					// each filter keeps the first punch in its order and drops later ones too
					// close to it.
					var entryAttList = tempList.Where(a => a.CheckType == CheckType.Entry).OrderBy(a => a.CheckTime);
					var outAttList = tempList.Where(a => a.CheckType == CheckType.Out).OrderByDescending(a => a.CheckTime);
					var fList = FilterEntryAtt(entryAttList);
					fList.AddRange(FilterOutAtt(outAttList));
					// After filtering, each worker's remaining entries and exits are put back in
					// time order and added to the single upload list.
					uploadList.AddRange(fList.OrderBy(p => p.CheckTime));
				}

				foreach (var item in uploadList)
				{
					item.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					// Every row is stamped with the project code, its InDate is set to its own
					// CheckTime, and it is marked by door mode as below.
					item.InDate = item.CheckTime;
					//门禁配置硬件开启硬件模式需纠正
					if (GlobalData.DoorConfigType == DoorType.HardWare)
					{
						// IsHanvon is 1 only when GlobalData.DoorConfigType is DoorType.HardWare,
						// and 0 for every other door type.
						item.IsHanvon = 1;
					}
					else
					{
						item.IsHanvon = 0;
					}
				}

				// The whole batch goes in one request, so either every worker in it is flagged or
				// none is.
				var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerAttendance", uploadList);
				if (response != null && response.code == "0")
				{
					// Flags are set by iterating the groups, not uploadList. Rows dropped by the
					// 60-second filters are therefore also flagged, and they are never sent later.
					foreach (var group in groups)
					{
						foreach (var item in group)
						{
							service.UpdateWorkerAttendanceUploadFlag(item.DataID);
						}
					}
				}
			}
		}
		//上传工人末次考勤纪录
		public static void UploadWorkerLastAttendance()
		{
			var count = ConfigurationManager.AppSettings["LastAttendanceBatchWorkerCount"];
			int batchWorkerCount;
			if (!int.TryParse(count, out batchWorkerCount))
			{
				batchWorkerCount = 100;
			}

			WorkerAttendanceService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerAttendanceService>();
			// Up to LastAttendanceBatchWorkerCount last-attendance rows are sent in one call and
			// flagged by worker only after that call succeeds.
			var dataList = service.GetAllNotUploadLastWorkerAttendance()?.Take(batchWorkerCount).ToList();
			if (dataList != null && dataList.Count > 0)
			{
				foreach (var item in dataList)
				{
					item.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					// The single FinalAttendance value is copied into FinalEntryTime for an entry
					// punch or FinalExitTime for an exit punch. Any other CheckType leaves both
					// fields unset.
					if (item.CheckType == CheckType.Entry)
					{
						item.FinalEntryTime = item.FinalAttendance;
					}
					else if (item.CheckType == CheckType.Out)
					{
						item.FinalExitTime = item.FinalAttendance;
					}
				}
				var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerLastAttendance", dataList);
				if (response != null && response.code == "0")
				{
					foreach (var item in dataList)
					{
						service.UpdateWorkerLastAttendanceUploadFlag(item.WorkerSysNo);
					}
				}
			}
		}
		//上传工人犯规记录
		public static void UploadWorkerBadRecords()
		{
			WorkerBadRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerBadRecordsService>();
			var dataList = service.GetAllNotUploadWorkerBadRecords();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerBadRecords", data);
					if (response != null && response.code == "0")
					{
						service.UpdateWorkerBadRecordsUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传工人黑名单
		public static void UploadWorkerBlackList()
		{
			WorkerBlackListService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerBlackListService>();
			var dataList = service.GetAllNotUploadWorkerBlackList();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerBlackList", data);
					if (response != null && response.code == "0")
					{
						service.UpdateWorkerBlackListUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传工人持证
		public static void UploadWorkerCredentials()
		{
			WorkerCredentialsService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerCredentialsService>();
            var dataList = service.GetAllNotUploadWorkerCredentials();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerCredentials", data);
					if (response != null && response.code == "0")
					{
						service.UpdateWorkerCredentialsUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传工人持证图片
		public static void UploadWorkerCredentialsImage()
		{
			WorkerCredentialsService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerCredentialsService>();
			var dataList = service.GetAllNotUploadWorkerCredentialsImage();

			if (dataList != null && dataList.Count > 0)
			{
				dataList.ForEach(data =>
				{
					List<AttachmentFiles> files = new List<AttachmentFiles>();
					if (!string.IsNullOrEmpty(data.AttachmentFiles))
					{
						files = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AttachmentFiles>>(data.AttachmentFiles);
						// Only the first two attachments in the JSON list are uploaded and given a
						// Url. Any later entries are serialized back without change.
						AttachmentFiles file1 = files.Count > 0 ? files[0] : null;
						AttachmentFiles file2 = files.Count > 1 ? files[1] : null;
						// UploadImage throws when a file is missing or an upload fails. The
						// exception leaves List.ForEach, so the remaining credentials are not
						// processed in this run.
						if (file1 != null && !string.IsNullOrEmpty(file1.LocalName)) file1.Url = UploadImage(file1.LocalName, GlobalData.PhotoCredential, WorkerHeadImageType.Credential);
						if (file2 != null && !string.IsNullOrEmpty(file2.LocalName)) file2.Url = UploadImage(file2.LocalName, GlobalData.PhotoCredential, WorkerHeadImageType.Credential);

						// The credential record is saved with the updated JSON whenever the list
						// has entries. An attachment string that deserializes to an empty list
						// throws instead.
						if (files != null && files.Count > 0)
						{
							data.AttachmentFiles = Newtonsoft.Json.JsonConvert.SerializeObject(files);
							service.UpdateWorkerCredentialsImage(data);
						}
						else
						{
							throw new BusinessException(string.Format("图片上传失败：{0} 无上传文件", data.DataID), 0);
						}
					}
				});
			}
		}
		//上传工人奖励记录
		public static void UploadWorkerGoodRecords()
		{
			WorkerGoodRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerGoodRecordsService>();
			var dataList = service.GetAllNotUploadWorkerGoodRecords();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerGoodRecords", data);
					if (response != null && response.code == "0")
					{
						service.UpdateWorkerGoodRecordsUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传工人项目信息
		public static void UploadWorkerProjectInfo()
		{
			WorkerMasterService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerMasterService>();
			var dataList = service.GetAllNotUploadWorkerMaster();
			TeamMasterService teamService = SYNEVAN.Utility.ServiceHelper.GetService<TeamMasterService>();

			if (dataList != null)
			{
				WorkTypeDictService workTypeDictService = SYNEVAN.Utility.ServiceHelper.GetService<WorkTypeDictService>();

				dataList.ForEach(data =>
				{
					// The worker's local work type is looked up by its code so it can be sent with
					// the platform's code and name.
					WorkTypeDict workTypeDict = workTypeDictService.LoadWorkTypeDict(data.WorkTypeCode);

					string workTypeName;
					if (workTypeDict != null)
					{
						workTypeName = workTypeDict.WorkTypeName;
						// When a local work type came from the BaiDuHe source, the name sent is
						// taken from the entry that its PlatformWorkTypeCode points to. For
						// example, local "L1" mapped to "P7" sends "P7" together with P7's name.
						if (workTypeDict.Source == Source.BaiDuHe)
						{
							var entity = SYNEVAN.Utility.ServiceHelper.GetService<WorkTypeDictService>().LoadWorkTypeDict(workTypeDict.PlatformWorkTypeCode);
							workTypeName = entity.WorkTypeName;
						}
						// WorkTypeCode is replaced only when the local lookup found an entry.
						// Otherwise the worker keeps the code and name it already had.
						data.WorkTypeCode = workTypeDict?.PlatformWorkTypeCode;
						data.WorkTypeName = workTypeName;
					}

					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					// The worker's team is loaded by TeamDataID and attached, so the team goes out
					// in the same request.
					data.TeamMaster = teamService.LoadTeamMaster(data.TeamDataID);

					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerProjectInfo", data);
					if (response != null && response.code == "0")
					{
						service.UpdateWorkerMasterUploadFlag((int)data.IDCardType, data.IDCardNumber);
					}
					else if (response != null)
					{
						// The ID card type and number are the flag key for this upload. A failed
						// reply is logged and the worker stays pending.
						Logger.WriteLog(response.message);
					}
				});
			}
		}
		//上传工人评价
		public static void UploadWorkerReview()
		{
			WorkerReviewService service = SYNEVAN.Utility.ServiceHelper.GetService<WorkerReviewService>();
			var dataList = service.GetAllNotUploadWorkerReview();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadWorkerReview", data);
					if (response != null && response.code == "0")
					{
						service.UpdateWorkerReviewUploadFlag(data.DataID);
					}
				});
			}
		}
		//上传取消卡片记录
		public static void UploadCancelCardRecords()
		{
			CancelCardRecordsService service = SYNEVAN.Utility.ServiceHelper.GetService<CancelCardRecordsService>();
			var dataList = service.GetAllNotUploadCancelCardRecords();
			if (dataList != null)
			{
				dataList.ForEach(data =>
				{
					data.ProjectCode = GlobalData.ProjectInfo.ProjectCode;
					var response = APIHelper.Post<object, ResponseInfo>("Project.UploadCancelCardRecords", data);
					if (response != null && response.code == "0")
					{
						service.UpdateCancelCardRecordsUploadFlag(data.DataID);
					}
				});
			}
		}
		#endregion

		 //验证项目二维码是否可以上传
         public static bool VerfiyProjectFromCloud(string projectCode)
		{
			var requestData = new
			{
				ProjectCode = projectCode
			};
			// Any reply with code "0" counts as verified. A null response or any other code
			// returns false without throwing.
			var response = APIHelper.Post<object>("Project.VerifyProject", requestData);
			if (response != null && response.code == "0")
			{
				return true;
			}
			return false;
		}
        //上传项目配置信息
         public static void UploadProjectSetting()
         {
             ProjectMasterService service = SYNEVAN.Utility.ServiceHelper.GetService<ProjectMasterService>();
             // projectMaster refers to the same object as GlobalData.ProjectInfo, so the hardware
             // fields set below also change the global project data.
             ProjectMaster projectMaster = GlobalData.ProjectInfo;
             //获取当前启用的设备数量和读卡类型
             HardwareConfigService hardwareConfigService = SYNEVAN.Utility.ServiceHelper.GetService<HardwareConfigService>();
             List<HardwareConfig> lstHardConfig = hardwareConfigService.QueryEnabledHardwareConfig(false);
             if (lstHardConfig != null && lstHardConfig.Count > 0)
             {
                 projectMaster.HardWareCount = lstHardConfig.Count;
                 // The hardware count is the number of enabled configurations. The card number
                 // length comes from the ReadCardMode of the first one only, and both fields keep
                 // their old values when none are enabled.
                 projectMaster.CardNumberLength = GlobalData.GetCardLength(lstHardConfig[0].ReadCardMode);
             }
             // The reply is not checked, so a failed upload changes nothing locally and is not
             // reported.
             APIHelper.Post<object, ResponseInfo>("Project.UploadProjectSetting", projectMaster);
         }
       ///处理黑名单方法
         private static void dealWithWorkerBlackList(List<SYNEVAN.Labor.Entity.WorkerBlackList> blackLists)
         {
             // Null entries in a page are skipped. Every other blacklist row is inserted or
             // updated through WorkerBlackListService.
             foreach (var data in blackLists)
             {
                 if (data != null)
                 {
                     var workerBlackListService = SYNEVAN.Utility.ServiceHelper.GetService<WorkerBlackListService>();
                     workerBlackListService.InsertOrUpdateWorkerBlackList(data);
                 }
             }
         }
		//处理工人信息方法
         private static void dealWithWorkerInfo(List<QR_WorkerFullInfo> fullInfos)
         {
             // An empty page returns at once. The list itself must not be null.
             if(!fullInfos.Any())
             {
                 return;
             }

             // Workers are processed in parallel with PLINQ, and each one resolves its own
             // services, so the order in which rows are written is not fixed.
             fullInfos.AsParallel().ForAll(fullInfo=>
             {
                 if(fullInfo!=null)
                 {
                     WorkerMasterService workerMasterService = SYNEVAN.Utility.ServiceHelper.GetService<WorkerMasterService>();
                     WorkerCredentialsService workerCredentialsService = SYNEVAN.Utility.ServiceHelper.GetService<WorkerCredentialsService>();

                     if (fullInfo.ProjectWorkerInfo != null)
                     {
                         var workerInfo = fullInfo.ProjectWorkerInfo;                       
                         var workMasInfo = workerMasterService.LoadWorkerMasterByIDCard((int)workerInfo.IDCardType, workerInfo.IDCardNumber);
                         var masterNewID = 0;
                         // Downloaded workers are marked Readonly for both project data and head
                         // image, so the upload methods do not send them back as local changes.
                         workerInfo.UploadFlag = UploadFlag.Readonly;
                         workerInfo.UploadFlagHeadImage = UploadFlag.Readonly;
                         // CurrentStatus depends only on the two timestamps. A worker with an
                         // ExitTime becomes OnProject, one with only an EntryTime becomes
                         // Worksite, and one with neither becomes Nothing.
                         if (workerInfo.ExitTime != null)
                         {
                             workerInfo.CurrentStatus = CurrentStatus.OnProject;
                         }
                         else if (workerInfo.ExitTime == null && workerInfo.EntryTime != null)
                         {
                             workerInfo.CurrentStatus = CurrentStatus.Worksite;
                         }
                         else
                         {
                             workerInfo.CurrentStatus = CurrentStatus.Nothing;
                         }
                         if (workMasInfo != null)
                         {
                             // An existing local worker is overwritten only when both of its flags
                             // are Readonly, meaning nothing of it waits to be sent. A locally edited,
                             // unsent worker keeps its local data, and masterNewID stays 0 so its
                             // credentials are left alone too.
                             if (workMasInfo.UploadFlag == UploadFlag.Readonly && workMasInfo.UploadFlagHeadImage== UploadFlag.Readonly)
                             {
                                 masterNewID = workMasInfo.SysNo;
                                 workerInfo.SysNo = masterNewID;
                                 var localWorkType = SYNEVAN.Labor.DataAccess.WorkTypeDictDA.LoadWorkTypeDict(workMasInfo.WorkTypeCode);
                                 // When the local worker's work type came from BaiDuHe and maps to
                                 // the incoming platform code, the local code and name are kept.
                                 // This undoes the translation done on upload.
                                 if (localWorkType != null && localWorkType.Source == Source.BaiDuHe && localWorkType.PlatformWorkTypeCode == workerInfo.WorkTypeCode)
                                 {
                                     workerInfo.WorkTypeCode = workMasInfo.WorkTypeCode;
                                     workerInfo.WorkTypeName = workMasInfo.WorkTypeName;
                                 }
                                 // The local head image name is kept over whatever the download
                                 // carried, so the photo file already on disk stays linked.
                                 workerInfo.HeadImageName = workMasInfo.HeadImageName;
                                 workerMasterService.UpdateWorkerMasterRaw(workerInfo);
                             }
                         }
                         else
                         {
                             // A worker not found by ID card is inserted as new. It also gets a
                             // DoorArea record, and the call's name suggests that an existing
                             // record is left as it is.
                             masterNewID=workerMasterService.InsertWorkerMasterRaw(workerInfo);
                             var workerDoorArea = new WorkerDoorArea()
                             {
                                 IDCardType = workerInfo.IDCardType,
                                 IDCardNumber = workerInfo.IDCardNumber,
                                 DoorAreaType = DoorAreaType.DoorArea
                             };
                             SYNEVAN.Utility.ServiceHelper.GetService<WorkerDoorAreaService>().InsertOrLeaveItWorkerDoorArea(workerDoorArea);
                         }

                         //插入或修改，根据masterNewSysNO！=0才显示修改
                         if (masterNewID != 0)
                          {
                              // Credentials are written against the worker's local SysNo, which is
                              // either the matched existing row or the id just returned by the
                              // insert.
                              workerCredentialsService.InsertOrUpdateAPIWorkerCredentials(fullInfo.WorkerCredentialsList, masterNewID);
                         } 
                     }
                 }
		    } );
         }

         /// <summary>
         /// Keeps an entry punch only when it comes more than 60 seconds after the last punch
         /// already kept. For example, 08:00:00, 08:00:30 and 08:01:30 keep the first and third,
         /// because the second is 30 seconds after the first and the third is 90.
         /// </summary>
         private static List<WorkerAttendance> FilterEntryAtt(IOrderedEnumerable<WorkerAttendance> entryAtts)
         {
             List<WorkerAttendance> fList = new List<WorkerAttendance>();
             foreach (var att in entryAtts)
             {
                 if (fList.Count > 0)
                 {
                     var item = fList[fList.Count-1];
                     // A punch is compared with the last kept one only when card type, card number
                     // and CheckType all match. A punch that fails this check is dropped, not
                     // added.
                     if (item.IDCardNumber == att.IDCardNumber && item.IDCardType == att.IDCardType && item.CheckType == att.CheckType)
                     {
                         var totalSeconds = (att.CheckTime - item.CheckTime).TotalSeconds;
                         if (totalSeconds > 60)
                         {
                             fList.Add(att);
                         }
                     }
                 }
                 else
                 {
                     fList.Add(att);
                 }
             }
             return fList;
         }

         /// <summary>
         /// This mirrors FilterEntryAtt for exits, which arrive newest first. For example,
         /// 18:00:00, 17:59:30 and 17:58:00 keep the first and third, because the gaps from the
         /// last kept punch are 30 and 120 seconds.
         /// </summary>
         private static List<WorkerAttendance> FilterOutAtt(IOrderedEnumerable<WorkerAttendance> outAtts)
         {
             List<WorkerAttendance> fList = new List<WorkerAttendance>();
             foreach (var att in outAtts)
             {
                 if (fList.Count > 0)
                 {
                     var item = fList[fList.Count - 1];
                     if (item.IDCardNumber == att.IDCardNumber && item.IDCardType == att.IDCardType && item.CheckType == att.CheckType)
                     {
                         // The kept punch is the later one here, so the earlier punch's time is
                         // subtracted from it to keep the gap positive.
                         var totalSeconds = (item.CheckTime - att.CheckTime).TotalSeconds;
                         if (totalSeconds > 60)
                         {
                             fList.Add(att);
                         }
                     }
                 }
                 else
                 {
                     fList.Add(att);
                 }
             }
             return fList;
         }

		private static JobGetDataLog GetDataLog(string key)
		{
			JobGetDataLog logEntity = null;
			if (!string.IsNullOrEmpty(key))
			{
				// The stored DataKey is lower-cased and trimmed, while the requested key is only
				// lower-cased. The first entry that matches is returned.
				logEntity = GlobalData.JobGetDataLogList.Find(f => f.DataKey.ToLower().Trim() == key.ToLower());
			}

			return logEntity;
		}
		/// <summary>
		/// The API message is used when one is present. Otherwise a fixed default text is used. The
		/// exception is returned, not thrown, so callers write throw themselves.
		/// </summary>
		private static BusinessException GetRespException(ResponseInfo resp)
		{
			string errMsg = "OPEN API请求异常";
			if (resp != null && !string.IsNullOrWhiteSpace(resp.message))
			{
				errMsg = resp.message;
			}
			return new BusinessException(errMsg, 0);
		}
		private static string RequestAllWorkerBlackLists(int startPageIndex, int pageSize, string timeStamp)
		{						
			var requestData = new
			{
				PageIndex = startPageIndex,
				PageSize = pageSize,
				TimeStamp = timeStamp,
				ProjectCode = GlobalData.ProjectInfo.ProjectCode,
                OrderBy = " a.EditDate " //增加字段排序，因为两个字段的时间可能一样，会导致漏抓数据
			};
			var response = APIHelper.Post<object, QueryResult<WorkerBlackList>>("Common.GetWorkerBlackList", requestData);
			// This stays empty unless a page holds rows, and the caller treats empty as "nothing
			// fetched".
			string maxTimestamp = "";
			if (response != null && response.code == "0")
			{
				var data = response.data;
				if (data != null && data.recordsTotal > 0)
				{
					if (data.data != null && data.data.Count > 0)
					{
                        // The page's newest EditDate is recorded before its rows are written. A
                        // later page's result replaces it through the recursive return.
                        maxTimestamp = data.data.Max(x => x.EditDate).ToString();
                        dealWithWorkerBlackList(data.data);
                        var pageIndex = data.PageIndex + 1;
                        // The next index is compared against the server's total using the
                        // PageIndex and PageSize from the reply. For example, with 45 records and
                        // size 20, pages 0, 1 and 2 are requested, and the check 45 > 60 ends the
                        // loop.
                        var hasMoreData = data.recordsTotal > pageIndex * data.PageSize;
                        if (hasMoreData)
                        {
                            // Each further page is requested by recursion with the original
                            // pageSize and timeStamp. The value finally returned comes from the
                            // last page.
                            return RequestAllWorkerBlackLists(pageIndex, pageSize, timeStamp);
                        }
                        else
                        {                            
                            return maxTimestamp;
                        }
                    }
				}
			}
			else
			{
				throw GetRespException(response);
			}
            // This is reached when the reply is successful but holds no records, or when the
            // current page has none.
            return maxTimestamp;
		}
		/// <summary>
		/// Pages through worker info the same way as the blacklist. Item2 is one second past the
		/// highest EditDate, falling back to InDate, on the last page, and the caller stores it as
		/// the next watermark.
		/// </summary>
		private static Tuple<int, DateTime> RequestAllWorkerInfo(int startPageIndex, int pageSize, string timeStamp)
		{
			var requestData = new
			{
				PageIndex = startPageIndex,
				PageSize = pageSize,
				TimeStamp = timeStamp,
				ProjectCode = GlobalData.ProjectInfo.ProjectCode
			};
			// The paging follows RequestAllWorkerBlackLists. A failed reply on any page throws,
			// which leaves the pages already written in place.
			var response = APIHelper.Post<object, QueryResult<QR_WorkerFullInfo>>("Common.GetWorkerInfoList", requestData);
			if (response != null && response.code == "0")
			{
				var data = response.data;
				if (data != null && data.recordsTotal > 0)
				{
					if (data.data != null && data.data.Count > 0)
					{
                        dealWithWorkerInfo(data.data);
                        var pageIndex = data.PageIndex + 1;
                        var hasMoreData = data.recordsTotal > pageIndex * data.PageSize;
                        if (hasMoreData)
                        {
                            return RequestAllWorkerInfo(pageIndex, pageSize, timeStamp);
                        }
                        else
                        {
                            // On the last page the watermark is the newest worker EditDate, or
                            // InDate when EditDate is null, plus one second. Item1 is the server's
                            // total record count.
                            var maxTimeStamp = data.data.Max(x => x.ProjectWorkerInfo.EditDate ?? x.ProjectWorkerInfo.InDate).AddSeconds(1);							
                            return new Tuple<int, DateTime>(data.recordsTotal, maxTimeStamp);
                        }
                    }
				}
			}
			else
			{
				throw GetRespException(response);
			}
			// With no records the incoming TimeStamp text is parsed back to a DateTime, so the
			// stored watermark does not change.
			return new Tuple<int, DateTime>(0, Convert.ToDateTime(timeStamp));
		}

		/// <summary>
		/// The file is uploaded through the same endpoint as head images, with imgType telling the
		/// kinds apart, and the server path is returned. Every failure throws a BusinessException
		/// that names the local file.
		/// </summary>
		private static string UploadImage(string localName, string photoDir, WorkerHeadImageType imgType)
		{
			var filePath = System.IO.Path.Combine(photoDir, localName);
			if (string.IsNullOrWhiteSpace(filePath)) { return string.Empty; }
			var fileInfo = new System.IO.FileInfo(filePath);
			if (!fileInfo.Exists)
			{
				// Unlike UploadHeadImage, which skips a missing file, this throws, so the caller's
				// whole credential pass stops.
				throw new Utility.BusinessException(string.Format("图片上传失败：{0} 不存在", localName), 0);
			}
			string fileContent = null;
			using (System.Drawing.Image img = System.Drawing.Image.FromFile(filePath))
			{
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
				{
					img.Save(stream, img.RawFormat);
					var fileBytes = stream.ToArray();
					fileContent = System.Convert.ToBase64String(fileBytes);
				}
			}
			if (string.IsNullOrWhiteSpace(fileContent))
			{
				throw new Utility.BusinessException(string.Format("图片上传失败：{0}", localName), 0);
			}
			var requestData = new
			{
				FileName = fileInfo.Name,
				FileContent = fileContent,
				FileType = imgType
			};
			var response = APIHelper.Post<object, WorkerHeadImageResponse>("Project.UploadWorkerHeadImage", requestData);
			if (response != null && response.code == "0")
			{
				var responseData = response.data;
				if (responseData != null)
				{
					return responseData.FilePath;
				}
				throw new Utility.BusinessException(string.Format("图片上传失败：{0}", localName), 0);
			}
			// A null response or a code other than "0" ends here. A successful reply without data
			// is handled just above with the same message.
			throw new Utility.BusinessException(string.Format("图片上传失败：{0}", localName), 0);
		}
	}
}
