/*
 * Wraps the AreaDA data-access calls for areas and adds a little service-side logic. Lookups by
 * sort code reject a blank code with a BusinessException before the database is reached. The
 * single-item upsert uses that lookup to choose between InsertArea and UpdateArea, and both of
 * those pass the area through checkArea before writing. The batch upsert and the birth-place
 * lookup go straight to AreaDA.
 */
using System.Collections.Generic;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.MgtService
{
    public class AreaService
    {
        /// <summary>
        /// 获取区域个数
        /// </summary>
        /// <returns></returns>
        public int GetAreaCount()
        {
            // Counts by loading the whole area list, and a null list counts as 0 instead of
            // throwing.
            List<Area> areaList = AreaDA.LoadAreaList();
            if (areaList != null)
            {
                return areaList.Count;
            }
            return 0;
        }

        /// <summary>
        /// 插入或更新区域，先加载，如果数据库存在则更新，否则插入
        /// 注意：仅用于导入功能插入或更新，一般不要使用
        /// </summary>
        /// <param name="area"></param>
        public void InsertOrUpdateArea(Area area)
        {
            // LoadArea throws on a blank SortCode, so an area without one cannot be upserted; the
            // existence check matches on SortCode only.
            Area existingArea = LoadArea(area.SortCode);
            if (existingArea != null)
            {
                UpdateArea(area);
            }
            else
            {
                InsertArea(area);
            }
        }

        /// <summary>
        /// 批量插入或更新区域
        /// </summary>
        /// <param name="areaList"></param>
        public void BatchInsertOrUpdateArea(List<Area> areaList)
        {
            // Hands the whole list to AreaDA in one call, without the per-item existence lookup or
            // the checkArea call that InsertOrUpdateArea uses.
            AreaDA.BatchInsertOrUpdateArea(areaList);
        }

        /// <summary>
        /// 加载区域
        /// </summary>
        /// <param name="sortCode"></param>
        /// <returns></returns>
        public Area LoadArea(string sortCode)
        {
            if (string.IsNullOrWhiteSpace(sortCode))
            {
                throw new BusinessException(LangHelper.GetText("地区的sort code不能为空"));
            }
            return AreaDA.LoadArea(sortCode);
        }

        /// <summary>
        /// 插入区域
        /// </summary>
        /// <param name="area"></param>
        public void InsertArea(Area area)
        {
            this.checkArea(area);
            AreaDA.InsertArea(area);
        }

        /// <summary>
        /// 更新区域
        /// </summary>
        /// <param name="area"></param>
        public void UpdateArea(Area area)
        {
            this.checkArea(area);
            AreaDA.UpdateArea(area);
        }

        public string LoadBirthPlace(string birthPlaceCode)
        {
            return AreaDA.LoadBirthPlace(birthPlaceCode);
        }

        /// <summary>
        /// 检查区域
        /// </summary>
        /// <param name="area"></param>
        public void checkArea(Area area)
        {
        }
    }
}
