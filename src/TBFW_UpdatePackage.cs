/*
 * Describes one update package as returned by the server's package list and single-package calls:
 * its version, path, size, MD5 text, dates and several string flags. Http reads it with
 * JavaScriptSerializer, which matches public fields by name and ignores the DataContract
 * attributes. The Order values therefore affect only DataContractSerializer.
 */
using System;
using System.Runtime.Serialization;

namespace TBFWToolUpdate.Bizlogic
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class TBFW_UpdatePackage
    {

        //涉及表名:TBFW_UpdatePackage

        [DataMember(Order = 1)]
        public string BelongXiaQuCode;

        /// <summary>
        /// 操作人
        /// </summary>
        [DataMember(Order = 2)]
        public string OperateUserName;

        /// <summary>
        /// 操作时间
        /// </summary>
        [DataMember(Order = 3)]
        public Nullable<DateTime> OperateDate;

        [DataMember(Order = 4)]
        public int Row_ID;
        [DataMember(Order = 5)]
        public string YearFlag;
        [DataMember(Order = 6)]
        public string RowGuid;
        [DataMember(Order = 7)]
        public string Operator;
        [DataMember(Order = 8)]
        public string MD5;
        [DataMember(Order = 9)]
        public string Remark;

        /// <summary>
        /// 是否重要包，指不更新平台和系统标准类库
        /// </summary>
        [DataMember(Order = 10)]
        public string IsImportant;
        [DataMember(Order = 11)]
        public string Path;
        /// <summary>
        /// Size, OperateDate and UpdateDate are nullable, so a JSON null leaves them null instead
        /// of failing.
        /// </summary>
        [DataMember(Order = 12)]
        public Nullable<int> Size;

        [DataMember(Order = 13)]
        public String Version;
        [DataMember(Order = 14)]
        public Nullable<DateTime> UpdateDate;
        [DataMember(Order = 15)]
        public string Content;
        [DataMember(Order = 16)]
        public string IsQiYong;
        [DataMember(Order = 17)]
        public string IsMust;

        [DataMember(Order = 17)]
        public string Url;
        
        
    }
}
