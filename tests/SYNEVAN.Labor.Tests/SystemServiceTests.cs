/*
 * Exercises the management services for users and roles, common dictionaries, work types, areas
 * and configuration against a freshly built SQLite database. Each test inserts rows through one
 * service and reads them back through the same service or a related one. Services come from the
 * Svc helper imported from WorkerServiceTests. Rule failures are checked by the exact
 * BusinessException message. Several steps call an insert-or-update method twice with the same
 * key, to show that the second call overwrites the row rather than adding one.
 */
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MgtService;
using SYNEVAN.Utility;
using Xunit;
using static SYNEVAN.Labor.Tests.WorkerServiceTests;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>Users, roles and login, dictionaries, work types, areas and settings of the service layer (MgtService).</summary>
    [Collection("Database")]
    public class SystemServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every Fact, so the database file is rebuilt before each
        /// test. The shared "Database" collection keeps these tests and WorkerServiceTests from
        /// running in parallel against that one file.
        /// </summary>
        public SystemServiceTests() { TestDatabase.Reset(); }

        [Fact]
        public void Users_RolesAndLogin()
        {
            var des = new Sym_DES();
            var users = Svc<Sys_UserService>(); var roles = Svc<Sys_RoleService>(); var links = Svc<Sys_UserRoleService>();
            int r = roles.InsertSys_Role(new Sys_Role { RoleName = "管理员", RoleCode = "admin", Status = Status.Normal });
            // LoginName and Pwd are stored already encrypted with Sym_DES, while Login below is
            // given plain text, so these asserts expect Login to match against the encrypted form.
            int u = users.InsertSys_User(new Sys_User { UserName = "王五", LoginName = des.Encrypt("wang"), Pwd = des.Encrypt("123"), IDCardNumber = "A1", Tel = "139", Status = Status.Normal });
            // The user gets a role only through this link row, and Login reads RoleCode through
            // it.
            int ur = links.InsertSys_UserRole(new Sys_UserRole { UserSysNo = u, RoleSysNo = r });

            Assert.Equal("admin", users.Login("wang", "123").RoleCode);
            // A wrong password yields null rather than an exception.
            Assert.Null(users.Login("wang", "456"));
            // CheckLoginName takes the name in its encrypted, stored form and reports true for a
            // name already in use.
            Assert.True(users.CheckLoginName(des.Encrypt("wang")));
            Assert.False(users.CheckMgtFlog(u));
            var user = users.LoadSys_User(u); user.Tel = "138";
            users.UpdateSys_User(user);
            // RoleName on the loaded user comes back as the linked role's name.
            Assert.Equal(("138", "管理员"), (users.LoadList().Single().Tel, users.LoadSys_User(u).RoleName));

            int r2 = roles.InsertSys_Role(new Sys_Role { RoleName = "录入员", RoleCode = "clerk", Status = Status.Normal });
            // Pointing the same link row (found by SysNo) at the second role changes the code that
            // Login reports.
            links.UpdateSys_UserRole(new Sys_UserRole { SysNo = ur, UserSysNo = u, RoleSysNo = r2 });
            Assert.Equal(r2, links.LoadSys_UserRole(ur).RoleSysNo);
            Assert.Equal("clerk", users.Login("wang", "123").RoleCode);
            roles.DeleteSys_Role(r);
            Assert.Equal(Status.Delete, roles.LoadList().Single(x => x.SysNo == r).Status);    // soft delete; LoadList lists every role
            // Unlike roles above, a deleted user drops out of LoadList.
            users.DeleteSys_User(u);
            Assert.Empty(users.LoadList());
            Assert.Null(users.Login("wang", "123"));    // a deleted user no longer logs in
            // An insert without Pwd is refused with this message.
            Assert.Equal("密码不能为空！", Assert.Throws<BusinessException>(() => users.InsertSys_User(new Sys_User { UserName = "x", LoginName = "x", IDCardNumber = "x" })).Message);
        }

        [Fact]
        public void Dictionaries_TypesAndEntries()
        {
            var svc = Svc<CommonDicService>();
            svc.InsertOrUpdateCommonDictType(new CommonDictType { DictTypeKey = "Nation", DictTypeName = "民族", Status = Status.Normal });
            // The same DictTypeKey again overwrites the name, and the type count stays at one, as
            // the Single call below shows.
            svc.InsertOrUpdateCommonDictType(new CommonDictType { DictTypeKey = "Nation", DictTypeName = "民族类别", Status = Status.Normal });
            // Entries are keyed by SysNo, so the third call reuses SysNo 2 and renames entry 02
            // instead of adding a row.
            svc.InsertOrUpdateCommonDict(new CommonDict { SysNo = 1, DictTypeKey = "Nation", DictCode = "01", DictName = "汉族", Status = Status.Normal });
            svc.InsertOrUpdateCommonDict(new CommonDict { SysNo = 2, DictTypeKey = "Nation", DictCode = "02", DictName = "蒙古", Status = Status.Normal });
            svc.InsertOrUpdateCommonDict(new CommonDict { SysNo = 2, DictTypeKey = "Nation", DictCode = "02", DictName = "蒙古族", Status = Status.Normal });
            Assert.Equal("民族类别", svc.LoadCommonDictType("Nation").DictTypeName);
            // The names are sorted before comparing, so the order the query returns does not
            // matter.
            Assert.Equal(new[] { "汉族", "蒙古族" }, svc.GetCommonDictListByTypeKey("Nation").Select(d => d.DictName).OrderBy(x => x).ToArray());
            // DictDataNames joins the type's entry names with a comma and a space.
            Assert.Equal("汉族, 蒙古族", svc.GetCommonDictTypeList().Single().DictDataNames);
            Assert.Equal("蒙古族", svc.LoadCommonDict(2).DictName);
            // A type without DictTypeName is refused.
            Assert.Equal("字典类型名称不能为空！", Assert.Throws<BusinessException>(() => svc.InsertCommonDictType(new CommonDictType { DictTypeKey = "X" })).Message);
        }

        [Fact]
        public void WorkTypes_PlatformAndCustom()
        {
            var svc = Svc<WorkTypeDictService>();
            // The platform code 010 is inserted here and then overwritten with a new name and
            // IsSpecial = 1.
            svc.InsertOrUpdateWorkTypeDict(new WorkTypeDict { WorkTypeCode = "010", WorkTypeName = "钢筋工", PlatformWorkTypeCode = "010", Source = Source.BaiDuHe, Status = Status.Normal });
            svc.InsertOrUpdateWorkTypeDict(new WorkTypeDict { WorkTypeCode = "010", WorkTypeName = "钢筋工(一级)", PlatformWorkTypeCode = "010", Source = Source.BaiDuHe, Status = Status.Normal, IsSpecial = 1 });
            // Custom types get no code from the caller; the service builds it from the platform
            // code plus a four-digit sequence, giving 0100001 and 0100002 for these two.
            svc.InsertCustomWorkType(new WorkTypeDict { WorkTypeName = "绑扎工", PlatformWorkTypeCode = "010", Source = Source.Custom, Status = Status.Normal });
            svc.InsertCustomWorkType(new WorkTypeDict { WorkTypeName = "放样工", PlatformWorkTypeCode = "010", Source = Source.Custom, Status = Status.Normal });
            // Custom types are listed newest first.
            Assert.Equal(new[] { "0100002", "0100001" }, svc.LoadCustomWorkTypesByPlatformCode("010").Select(w => w.WorkTypeCode).ToArray());
            Assert.Equal("钢筋工(一级)", svc.LoadWorkTypeDict("010").WorkTypeName);
            // One platform entry plus the two custom ones.
            Assert.Equal(3, svc.GetWorkTypeDictCount());
            // Only 010 was given IsSpecial = 1, and a first Query argument of 1 returns just that
            // entry.
            Assert.Equal("010", svc.Query(1, null).Single().WorkTypeCode);
            svc.Delete("0100002");
            // After 0100002 is deleted, 钢筋工(一级) and 绑扎工 remain, both matching the fragment 工, and
            // the custom one is expected last.
            Assert.Equal("绑扎工", svc.Query(null, "工").Last().WorkTypeName);
            // A work type without a name is refused.
            Assert.Equal("请输入工种名称！", Assert.Throws<BusinessException>(() => svc.InsertWorkTypeDict(new WorkTypeDict { WorkTypeCode = "020" })).Message);
        }

        [Fact]
        public void Areas_AndBirthPlace()
        {
            var svc = Svc<AreaService>();
            // Areas are looked up by SortCode, not by Code: 51 for the province and 5101 for its
            // city.
            svc.InsertOrUpdateArea(new Area { Code = "510000", SortCode = "51", Name = "四川省" });
            svc.BatchInsertOrUpdateArea(new System.Collections.Generic.List<Area> { new Area { Code = "510100", SortCode = "5101", Name = "成都" } });
            // The second batch renames the existing row, so the count stays at two.
            svc.BatchInsertOrUpdateArea(new System.Collections.Generic.List<Area> { new Area { Code = "510100", SortCode = "5101", Name = "成都市" } });
            Assert.Equal(2, svc.GetAreaCount());
            Assert.Equal("成都市", svc.LoadArea("5101").Name);
            // LoadBirthPlace of 510104 returns a comma-separated list holding the names of the
            // areas whose sort codes, 51 and 5101, begin it. Sorting by length puts them in a
            // fixed order for the check.
            Assert.Equal(new[] { "四川省", "成都市" }, svc.LoadBirthPlace("510104").Split(',').OrderBy(x => x.Length).ToArray());
            // A sort code of only a space is refused, even though it is not empty.
            Assert.Equal("地区的sort code不能为空", Assert.Throws<BusinessException>(() => svc.LoadArea(" ")).Message);
        }

        [Fact]
        public void CommonConfig_InsertUpdateAndLoad()
        {
            var svc = Svc<CommonConfigService>();
            svc.InsertOrUpdateCommonConfig(new CommonConfig { SysNo = 1, Key = "blacklistrule", Value = "v1", Status = Status.Normal });
            // The update carries only Key and Value, so the row is found by Key, and the count
            // below stays at 1.
            svc.UpdateCommonConfig(new CommonConfig { Key = "blacklistrule", Value = "v2" });
            Assert.Equal("v2", svc.LoadCommonConfigByKey("blacklistrule").Value);
            Assert.Equal(1, svc.GetCommonConfigCount());
            Assert.Single(svc.LoadList());
            // A config with no Key is refused.
            Assert.Equal("配置数据的Key不能为空", Assert.Throws<BusinessException>(() => svc.InsertOrUpdateCommonConfig(new CommonConfig())).Message);
        }
    }
}
