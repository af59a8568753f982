/*
 * Validates subcontractor records and hands them to SubContractorInfoDA for storage, lookup,
 * counting and deletion. Each write path runs CheckSubContractorInfo first: single insert, batch
 * insert, update, and the insert-or-update merge. That check throws a BusinessException with a
 * localized message on the first rule broken, and it also rewrites blank optional codes to empty
 * strings on the entity itself. Reads and deletes go straight to the data layer with no checks.
 * The merge picks its branch by looking the record up by SysNo, so an existing row is recognised
 * only when the caller has set that key.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class SubContractorInfoService
    {
        /// <summary>
        /// The validated entity goes to the data layer, which returns the int result; validation
        /// may already have changed OrganizationCode or BizRegisterCode on the caller's object.
        /// </summary>
        public int InsertSubContractorInfo(SubContractorInfo entity)
        {
            CheckSubContractorInfo(entity, true);

            return SubContractorInfoDA.InsertSubContractorInfo(entity);
        }

        /// <summary>
        /// Every item is validated before anything is written, so one bad entry aborts the whole
        /// batch and this method stores nothing. Entities that pass have had their blank codes
        /// normalized in place before the data layer sees the list. A null list throws at the
        /// foreach, and an empty list goes to the data layer as is.
        /// </summary>
        public void BatchInsertSubContractorInfo(List<SubContractorInfo> entityList)
        {
            foreach (var item in entityList)
            {
                CheckSubContractorInfo(item, true);
            }
            SubContractorInfoDA.BatchInsertSubContractorInfo(entityList);
        }

        /// <summary>
        /// The update uses exactly the rules applied on insert; no key check is made before the
        /// data layer is called.
        /// </summary>
        public void UpdateSubContractorInfo(SubContractorInfo entity)
        {
            CheckSubContractorInfo(entity, false);

            SubContractorInfoDA.UpdateSubContractorInfo(entity);
        }

        /// <summary>
        /// 新增或更新分包方
        /// </summary>
        /// <param name="info"></param>
        public void InsertOrUpdateSubContractInfo(SubContractorInfo info)
        {
            // The lookup decides the branch. If LoadSubContractorInfo returns a row for
            // info.SysNo, the record is updated; otherwise it is inserted. Both branches run the
            // same validation, and the value returned by the insert is not passed back to the
            // caller.
            SubContractorInfo existing = LoadSubContractorInfo(info.SysNo);
            if (existing != null)
            {
                UpdateSubContractorInfo(info);
            }
            else
            {
                InsertSubContractorInfo(info);
            }
        }


        public void DeleteSubContractorInfo(int sysNo)
        {
            // Deletes by key, with no validation or existence check at this level.
            SubContractorInfoDA.DeleteSubContractorInfo(sysNo);
        }

        public void DeleteAllSubContractorInfo()
        {
            // Removes every subcontractor row through the data layer; nothing here filters or
            // limits the call.
            SubContractorInfoDA.DeleteAllSubContractorInfo();
        }

        public List<SubContractorInfo> QuerySubContractorInfo(string keyword)
        {
            // The keyword is passed on unchanged, without trimming or a null check.
            return SubContractorInfoDA.QuerySubContractorInfo(keyword);
        }

        public SubContractorInfo LoadSubContractorInfo(int sysNo)
        {
            return SubContractorInfoDA.LoadSubContractorInfo(sysNo);
        }

        public List<SubContractorInfo> GetAllSubContractorInfoList()
        {
            return SubContractorInfoDA.GetAllSubContractorInfoList();
        }

        public int GetAllSubContractorInfoListCount()
        {
            return SubContractorInfoDA.GetAllSubContractorInfoListCount();
        }

        /// <summary>
        /// Rules run in a fixed order and the first failure throws. For example, a record with both
        /// an empty name and an over-long address reports only the name. Only SubContractorName,
        /// Pinyin and AreaCode are required. Every other field is length-checked only when it has
        /// non-whitespace content.
        /// </summary>
        private void CheckSubContractorInfo(SubContractorInfo entity, bool isCreate)
        {
            if(string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                throw new BusinessException(LangHelper.GetText("分包方企业名称不能为空！"));
            }
            if(!string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                // Length counts UTF-16 characters, so a Chinese name of 100 characters passes even
                // though it takes more bytes when encoded.
                if(entity.SubContractorName.Length>100)
                {
                    throw new BusinessException(LangHelper.GetText("分包方企业名称长度不能超过100！"));
                }
            }
            if(string.IsNullOrWhiteSpace(entity.Pinyin))
            {
                throw new BusinessException(LangHelper.GetText("分包方企业名称拼音简写不能为空！"));
            }
            if(!string.IsNullOrWhiteSpace(entity.Pinyin))
            {
                if(entity.Pinyin.Length>100)
                {
                    throw new BusinessException(LangHelper.GetText("分包方企业名称拼音简写长度不能超过100！"));
                }
            }
            // A null or whitespace-only OrganizationCode is replaced with an empty string on the
            // caller's entity, so it is never stored as null. No length limit is applied to this
            // field.
            if (string.IsNullOrWhiteSpace(entity.OrganizationCode))
            {
                entity.OrganizationCode = "";
            }

            //将不存在工商营业执照注册号改为""
            if (string.IsNullOrEmpty(entity.BizRegisterCode))
            {
                entity.BizRegisterCode = "";
            }
            // Because the replacement above uses IsNullOrEmpty, a whitespace-only code stays as
            // given. This test then skips it, so no length check applies to that value.
            if (!string.IsNullOrWhiteSpace(entity.BizRegisterCode))
            {
                if(entity.BizRegisterCode.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("工商营业执照注册号长度不能超过50！"));
                }
            }
            // AreaCode is required and capped at 6 characters: a 6-character code passes, a
            // 7-character one throws.
            if (string.IsNullOrWhiteSpace(entity.AreaCode))
            {
                throw new BusinessException(LangHelper.GetText("注册地区编码不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.AreaCode))
            {
                if (entity.AreaCode.Length > 6)
                {
                    throw new BusinessException(LangHelper.GetText("注册地区编码长度不能超过6！"));
                }
            }
            // From here on every field is optional: null, empty or whitespace values skip the
            // check and reach the data layer unchanged.
            if(!string.IsNullOrWhiteSpace(entity.Address))
            {
                if(entity.Address.Length>200)
                {
                    throw new BusinessException(LangHelper.GetText("企业营业地址长度不能超过200！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.ZipCode))
            {
                if(entity.ZipCode.Length>6)
                {
                    throw new BusinessException(LangHelper.GetText("邮政编码长度不能超过6！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.RepresentPeopleName))
            {
                if(entity.RepresentPeopleName.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("法定代表人姓名长度不能超过50！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.RepresentPeopleIDCardNumber))
            {
                if(entity.RepresentPeopleIDCardNumber.Length>100)
                {
                    throw new BusinessException(LangHelper.GetText("法定代表人证件号码长度不能超过100！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.RegisterMoneyCurrency))
            {
                if(entity.RegisterMoneyCurrency.Length>10)
                {
                    throw new BusinessException(LangHelper.GetText("注册资本币种长度不能超过10！"));
                }
            }
            // EstablishDate is a string checked only for length, at most 8 characters; its format
            // is not validated, so any text of 8 characters or fewer passes.
            if(!string.IsNullOrWhiteSpace(entity.EstablishDate))
            {
                if(entity.EstablishDate.Length>8)
                {
                    throw new BusinessException(LangHelper.GetText("成立日期长度不能超过8！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.PhoneNumber))
            {
                if(entity.PhoneNumber.Length>20)
                {
                    throw new BusinessException(LangHelper.GetText("办公电话长度不能超过20！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.FaxNumber))
            {
                if(entity.FaxNumber.Length>20)
                {
                    throw new BusinessException(LangHelper.GetText("传真号码长度不能超过20！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.ContactPeopleName))
            {
                if(entity.ContactPeopleName.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("联系人姓名长度不能超过50！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.ContactPeoplePhone))
            {
                if(entity.ContactPeoplePhone.Length>20)
                {
                    throw new BusinessException(LangHelper.GetText("联系人办公电话长度不能超过20！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.ContactPeopleCellPhone))
            {
                if(entity.ContactPeopleCellPhone.Length>15)
                {
                    throw new BusinessException(LangHelper.GetText("联系人手机号码长度不能超过15！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.Email))
            {
                if(entity.Email.Length>100)
                {
                    throw new BusinessException(LangHelper.GetText("企业联系邮箱长度不能超过100！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.HomeWebsiteUrl))
            {
                if(entity.HomeWebsiteUrl.Length>300)
                {
                    throw new BusinessException(LangHelper.GetText("企业网址长度不能超过300！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.Memo))
            {
                if(entity.Memo.Length>200)
                {
                    throw new BusinessException(LangHelper.GetText("企业备注长度不能超过200！"));
                }
            }
            // The 40-character cap matches the ContractorCode limit on team good and bad records
            // in this namespace.
            if(!string.IsNullOrWhiteSpace(entity.ContractorCode))
            {
                if(entity.ContractorCode.Length>40)
                {
                    throw new BusinessException(LangHelper.GetText("创建的总包方Code长度不能超过40！"));
                }
            }
        }
    }
}
