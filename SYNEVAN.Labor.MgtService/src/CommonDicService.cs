/*
 * Manages dictionary types and their dictionary entries through CommonDictDA. Before writing, type
 * operations check that the key and the name are present, and lookups by type key reject a blank
 * key with a BusinessException. The upsert methods load the existing row first, by type key for
 * types and by SysNo for entries, then route through the matching insert or update method so the
 * same checks run either way. GetCommonDictTypeList also joins every type with its entries to fill
 * a readable name summary.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.MgtService
{
    public class CommonDicService
    {
        /// <summary>
        /// 获取字典的总数
        /// </summary>
        public int GetCommonDictCount()
        {
            // The count is taken from the full list, and a null list counts as 0.
            List<CommonDict> dicts = CommonDictDA.GetCommonDictList();
            if (dicts != null)
            {
                return dicts.Count;
            }
            return 0;
        }

        /// <summary>
        /// 获取字典类型的总数
        /// </summary>
        public int GetCommonDictTypeCount()
        {
            List<CommonDictType> dictTypes = CommonDictDA.GetCommonDictTypeList();
            if (dictTypes != null)
            {
                return dictTypes.Count;
            }
            return 0;
        }
        /// <summary>
        /// 获取字典类型列表
        /// </summary>
        /// <returns></returns>
        public List<CommonDictType> GetCommonDictTypeList()
        {
            List<CommonDictType> dictTypes = CommonDictDA.GetCommonDictTypeList();
            // Both lists are loaded once and matched in memory, instead of running one query per
            // type.
            List<CommonDict> dicts = CommonDictDA.GetCommonDictList();
            foreach (var item in dictTypes)
            {
                string names = string.Empty;
                // Keys are compared after trimming and lower-casing, so " Edu" and "edu" match;
                // the name of each matching entry is appended followed by ", ".
                dicts.FindAll(f => f.DictTypeKey.Trim().ToLower() == item.DictTypeKey.Trim().ToLower()).ForEach(f => names += f.DictName + ", ");
                if (names.Length > 0)
                    names = names.Trim().TrimEnd(",".ToCharArray());
                item.DictDataNames = names;
            }
            return dictTypes;
        }

        /// <summary>
        /// 获取字典类型对象
        /// </summary>
        /// <param name="dictTypeKey"></param>
        /// <returns></returns>
        public CommonDictType LoadCommonDictType(string dictTypeKey)
        {
            if (string.IsNullOrWhiteSpace(dictTypeKey))
            {
                throw new BusinessException(LangHelper.GetText("字典类型Key不能为空！"));
            }
            return CommonDictDA.LoadCommonDictType(dictTypeKey);
        }

        /// <summary>
        /// 插入字典类型
        /// </summary>
        /// <param name="type"></param>
        public void InsertCommonDictType(CommonDictType type)
        {
            CheckCommonDictType(type);
            CommonDictDA.InsertCommonDictType(type);
        }

        /// <summary>
        /// 更新字典类型
        /// </summary>
        /// <param name="type"></param>
        public void UpdateCommonDictType(CommonDictType type)
        {
            CheckCommonDictType(type);
            CommonDictDA.UpdateCommonDictType(type);
        }

        /// <summary>
        /// 插入或更新字典类型
        /// </summary>
        /// <param name="type"></param>
        public void InsertOrUpdateCommonDictType(CommonDictType type)
        {
            // LoadCommonDictType throws on a blank key, so a type without a key is rejected before
            // either branch runs; a type found by key is updated in full with the incoming values.
            CommonDictType existingType = LoadCommonDictType(type.DictTypeKey);
            if (existingType != null)
            {
                UpdateCommonDictType(type);
            }
            else
            {
                InsertCommonDictType(type);
            }
        }

        /// <summary>
        /// 检查字典类型
        /// </summary>
        /// <param name="type"></param>
        private void CheckCommonDictType(CommonDictType type)
        {
            // Both rules hold for insert and update: the key and the name must each contain a
            // non-whitespace character, and the key is checked first.
            if (string.IsNullOrWhiteSpace(type.DictTypeKey))
            {
                throw new BusinessException(LangHelper.GetText("字典类型Key不能为空！"));
            }

            if (string.IsNullOrWhiteSpace(type.DictTypeName))
            {
                throw new BusinessException(LangHelper.GetText("字典类型名称不能为空！"));
            }
        }

        /// <summary>
        /// 获取字典类型对应的字典集合
        /// </summary>
        /// <param name="dictTypeKey"></param>
        /// <returns></returns>
        public List<CommonDict> GetCommonDictListByTypeKey(string dictTypeKey)
        {
            // A blank key is rejected here; the filtering itself is done by CommonDictDA.
            if (string.IsNullOrWhiteSpace(dictTypeKey))
            {
                throw new BusinessException(LangHelper.GetText("字典类型Key不能为空"));
            }
            return CommonDictDA.GetCommonDictListByTypeKey(dictTypeKey);
        }

        /// <summary>
        /// 插入字典
        /// </summary>
        /// <param name="dict"></param>
        public void InsertCommonDict(CommonDict dict)
        {
            CheckCommonDict(dict);
            CommonDictDA.InsertCommonDict(dict);
        }

        /// <summary>
        /// 更新字典
        /// </summary>
        /// <param name="dict"></param>
        public void UpdateCommonDict(CommonDict dict)
        {
            this.CheckCommonDict(dict);
            CommonDictDA.UpdateCommonDict(dict);
        }

        /// <summary>
        /// 加载字典对象
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public CommonDict LoadCommonDict(int sysNo)
        {
            return CommonDictDA.LoadCommonDict(sysNo);
        }

        /// <summary>
        /// 插入或更新字典
        /// </summary>
        /// <param name="dict"></param>
        public void InsertOrUpdateCommonDict(CommonDict dict)
        {
            // Existence is decided by SysNo alone, so an entry whose SysNo matches no row is
            // inserted even if an equal entry exists under another number.
            CommonDict existingDict = LoadCommonDict(dict.SysNo);
            if (existingDict != null)
            {
                this.UpdateCommonDict(dict);
            }
            else
            {
                InsertCommonDict(dict);
            }
        }

        /// <summary>
        /// 检查字典
        /// </summary>
        /// <param name="dict"></param>
        private void CheckCommonDict(CommonDict dict)
        {

        }

        /// <summary>
        /// 测试业务异常
        /// </summary>
        public void TestBusinessEx()
        {
            // Always throws a BusinessException with a fixed message and does nothing else.
            throw new BusinessException("这个是业务异常！");
        }
    }
}
