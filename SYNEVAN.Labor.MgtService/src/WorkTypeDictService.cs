/*
 * Validates and stores work-type dictionary entries through WorkTypeDictDA, with thin pass-through
 * methods for count, lookup, query and delete. Every insert or update path calls CheckWorkType
 * first, which throws a BusinessException carrying localized text. InsertOrUpdateWorkTypeDict
 * picks insert or update by first loading an entry with the same code. Custom work types get
 * generated codes: InsertCustomWorkType loads the custom entries for a platform code, GetNewCode
 * turns the numeric suffix of the first one into the next four-digit suffix, and that suffix is
 * appended to the platform code.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class WorkTypeDictService
    {
        /// <summary>
        /// 统计工种的数量
        /// </summary>
        public int GetWorkTypeDictCount()
        {
            // Passing null for both filters lists every entry, and the count is taken in memory; a
            // null list counts as 0.
            List<WorkTypeDict> workTypes = WorkTypeDictDA.List(null, null);
            if (workTypes != null)
            {
                return workTypes.Count;
            }
            return 0;
        }

        /// <summary>
        /// 根据工种编码加载工种
        /// </summary>
        public WorkTypeDict LoadWorkTypeDict(string workTypeCode)
        {
            // A blank code is rejected before it reaches the data layer, so
            // InsertOrUpdateWorkTypeDict also throws for an entity with no code.
            if (string.IsNullOrWhiteSpace(workTypeCode))
            {
                throw new BusinessException(LangHelper.GetText("工种编码不能为空"));
            }

            return WorkTypeDictDA.LoadWorkTypeDict(workTypeCode);
        }

        /// <summary>
        /// 插入工种字典
        /// </summary>
        public int InsertWorkTypeDict(WorkTypeDict workType)
        {
            CheckWorkType(workType);

            return WorkTypeDictDA.InsertWorkTypeDict(workType);
        }

        /// <summary>
        /// 更新工种字典
        /// </summary>
        public void UpdateWorkTypeDict(WorkTypeDict workType)
        {
            CheckWorkType(workType);

            WorkTypeDictDA.UpdateWorkTypeDict(workType);
        }

        public void InsertOrUpdateWorkTypeDict(WorkTypeDict workType)
        {
            // An existing entry with the same code means update; when no entry is found, a new one
            // is inserted. Both branches run CheckWorkType.
            var oldType = LoadWorkTypeDict(workType.WorkTypeCode);
            if (oldType != null)
            {
                UpdateWorkTypeDict(workType);
            }
            else
            {
                InsertWorkTypeDict(workType);
            }

        }

        /// <summary>
        /// 删除工种
        /// </summary>
        public int Delete(string WorkTypeCode)
        {
            return WorkTypeDictDA.Delete(WorkTypeCode);
        }

        /// <summary>
        /// 查询工种
        /// </summary>
        public List<WorkTypeDict> Query(int? isSpecial, string name)
        {
            return WorkTypeDictDA.List(isSpecial, name);
        }

        /// <summary>
        /// 根据平台编码加载自定工种
        /// </summary>
        public List<WorkTypeDict> LoadCustomWorkTypesByPlatformCode(string platformCode)
        {
            if (string.IsNullOrWhiteSpace(platformCode))
            {
                throw new BusinessException(LangHelper.GetText("工种编码不能为空"));
            }

            // Only entries whose source is Custom are returned, so built-in types never feed code
            // generation.
            return WorkTypeDictDA.LoadCustomWorkTypeDictsByPlatformCode(platformCode, Source.Custom);
        }

        public void InsertCustomWorkType(WorkTypeDict type)
        {
            CheckWorkType(type);

            // The generated code depends on the first entry returned here, so the order the data
            // layer returns them in decides the next number.
            var workTypes = LoadCustomWorkTypesByPlatformCode(type.PlatformWorkTypeCode);
            //获取新的工种编码
            string newCode = GetNewCode(workTypes);
            // Example: platform code "PC" with first custom code "PC0007" gives suffix "0007",
            // which parses to 7 and becomes 8, so the new code is "PC0008".
            type.WorkTypeCode = type.PlatformWorkTypeCode + newCode;
            WorkTypeDictDA.InsertWorkTypeDict(type);
        }

        private string GetNewCode(List<WorkTypeDict> types)
        {
            // A start value of 1 is kept when no entries exist, the first code is blank, it does
            // not start with the platform code, or the suffix is empty, giving "0001".
            int maxId = 1;
            if (types != null && types.Count > 0)
            {
                var firstType = types[0];
                if (!string.IsNullOrWhiteSpace(firstType.WorkTypeCode))
                {
                    string workTypeCode = firstType.WorkTypeCode;
                    int index = workTypeCode.IndexOf(firstType.PlatformWorkTypeCode);
                    string suffix = null;
                    // The suffix is taken only when the code starts with the platform code,
                    // meaning IndexOf returned 0.
                    if (index == 0)
                    {
                        suffix = workTypeCode.Substring(firstType.PlatformWorkTypeCode.Length);
                    }
                    if (!string.IsNullOrWhiteSpace(suffix))
                    {
                        // When the suffix is not numeric, TryParse sets maxId to 0 and the
                        // increment is skipped, so the result is "0000".
                        if (int.TryParse(suffix, out maxId))
                        {
                            //将最大的id加1
                            maxId++;
                        }
                    }
                }
            }
            // Values below 1000 are padded to four digits, e.g. 8 becomes "0008". Values of 10000
            // and above keep all their digits.
            return maxId.ToString().PadLeft(4, '0');
        }

        /// <summary>
        /// Requires a name of 1 to 100 characters. The note is optional but may hold at most 200
        /// characters.
        /// </summary>
        private void CheckWorkType(WorkTypeDict entity)
        {
            if (string.IsNullOrWhiteSpace(entity.WorkTypeName))
                throw new BusinessException(LangHelper.GetText("请输入工种名称！"));

            if (entity.WorkTypeName.Length > 100)
                throw new BusinessException(LangHelper.GetText("工种名称长度不能超过100！"));

            if (!string.IsNullOrEmpty(entity.Note))
                if (entity.Note.Length > 200)
                    throw new BusinessException(LangHelper.GetText("工种备注长度不能超过200！"));
        }
    }
}
