/*
 * Records which door areas a worker is assigned to, storing them through WorkerDoorAreaDA.
 * InsertOrLeaveItWorkerDoorArea validates the entity, then looks for a stored record with the same
 * ID card type, card number and door area. It inserts only when no such record is found, leaving
 * any existing match untouched. Summary queries and deletes go straight to the data layer.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class WorkerDoorAreaService
    {
        #region 区域记录操作
        public List<WorkerDoorArea> QueryWorkerDoorAreaSummary(WorkerDoorAreaFilter filter)
        {
            return WorkerDoorAreaDA.QueryWorkerDoorAreaSummary(filter);
        }

        public void InsertOrLeaveItWorkerDoorArea(WorkerDoorArea entity)
        {
            // Validated as a create, so SysNo is not required here.
            CheckWorkerDoorArea(entity, true);

            WorkerDoorAreaFilter filter = new WorkerDoorAreaFilter();
            filter.IDCardType = entity.IDCardType;
            filter.IDCardNumber = entity.IDCardNumber;
            filter.DoorArea = entity.DoorAreaType;

            List<WorkerDoorArea> areas = WorkerDoorAreaDA.QueryWorkerDoorArea(filter);
            // A null or empty result both count as no match. Only then is the entity inserted, so
            // repeated calls add at most one record per card and area.
            if (areas == null || areas.Count == 0)
            {
                WorkerDoorAreaDA.InsertWorkerDoorArea(entity);
            }
        }

        public void DeleteWorkerDoorArea(WorkerDoorArea entity)
        {
            WorkerDoorAreaDA.DeleteWorkerDoorArea(entity);
        }

        /// <summary>
        /// SysNo is required only for updates. The card number is required, up to 50 characters.
        /// DataID is optional, up to 50 characters.
        /// </summary>
        private void CheckWorkerDoorArea(WorkerDoorArea entity, bool isCreate)
        {
            if (!isCreate && entity.SysNo == 0)
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));

            if (string.IsNullOrWhiteSpace(entity.IDCardNumber))
                throw new BusinessException(LangHelper.GetText("证件编号不能为空！"));

            if (!string.IsNullOrWhiteSpace(entity.IDCardNumber))
                if (entity.IDCardNumber.Length > 50)
                    throw new BusinessException(LangHelper.GetText("证件编号长度不能超过50！"));

            if (!string.IsNullOrWhiteSpace(entity.DataID))
                if (entity.DataID.Length > 50)
                    throw new BusinessException(LangHelper.GetText("数据ID长度不能超过50！"));
        }
        #endregion
    }
}
