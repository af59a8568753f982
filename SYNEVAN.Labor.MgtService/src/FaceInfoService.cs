/*
 * Stores and queries face records through FaceInfoDA, keyed by the UserData value that the lookups
 * treat as an identity number. CreateUpdateFaceInfo looks up an existing record by that value. It
 * then either inserts the new entity, or copies the new face id and file path onto the stored one
 * before updating it.
 */
using System.Collections.Generic;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.MgtService
{
    public class FaceInfoService
    {
        /// <summary>
        /// 插入人脸数据
        /// </summary>
        /// <param name="entity"></param>
        public int InsertFaceInfo(FaceEntity entity)
        {
            // Inserts unconditionally, without the existence check that CreateUpdateFaceInfo
            // makes.
            return FaceInfoDA.InsertFaceService(entity);
        }

        /// <summary>
        /// 插入更新人脸数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int CreateUpdateFaceInfo(FaceEntity entity)
        {
            // UserData is the match key for the upsert, so a second record with the same UserData
            // updates the first instead of adding a row.
            FaceEntity faceEntity = this.GetFaceInfoByIdCard(entity.UserData);
            if (faceEntity == null)
            {
                return FaceInfoDA.InsertFaceService(entity);
            }
            else
            {
                // Only FaceId and FilePath are taken from the incoming entity; every other stored
                // field is kept, and the stored object is the one written.
                faceEntity.FaceId = entity.FaceId;
                faceEntity.FilePath = entity.FilePath;
                return FaceInfoDA.UpdateFaceService(faceEntity);
            }
        }

        /// <summary>
        /// 获取人脸信息总数
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return FaceInfoDA.GetFaceServiceCount();
        }

        /// <summary>
        /// 获取未加载的人脸数据库
        /// </summary>
        /// <returns></returns>
        public List<WorkerMaster> GetUnLoadWorker()
        {
            return FaceInfoDA.GetUnLoadWorker();
        }

        /// <summary>
        /// 加载全部的人脸信息
        /// </summary>
        /// <returns></returns>
        public List<FaceEntity> GetAllFaceInfo()
        {
            return FaceInfoDA.GetAllFaceInfo();
        }

        /// <summary>
        /// 使用身份证号码查询用户信息
        /// </summary>
        /// <param name="idNum">身份证号码</param>
        /// <returns></returns>
        public FaceEntity GetFaceInfoByIdCard(string idNum)
        {
            return FaceInfoDA.GetFaceInfoByIdCard(idNum);
        }

        /// <summary>
        /// 根据UserData 删除
        /// </summary>
        /// <param name="userData">身份证号码</param>
        /// <returns></returns>
        public int DeleteByUserData(string userData)
        {
            return FaceInfoDA.DeleteByUserData(userData);
        }
    }
}
