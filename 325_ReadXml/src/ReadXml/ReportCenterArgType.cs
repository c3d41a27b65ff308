/*
 * Lists the data types a report argument can take, exposed as a data contract with single-letter
 * wire values.
 */
using System;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.Location;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseMeta.Database;
using Peldavia.MapGISCitySvr.Lawer.Business.Edit.Job;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.Base;
using Peldavia.MapGISCitySvr.Lawer.Base.Resolver;
using Peldavia.MapGISCitySvr.Lawer.Business.Region;
using Peldavia.MapGISCitySvr.Lawer.Business.Edit.Equip;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.User;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseMeta.Municipal;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.Equip;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.Alm;

namespace ReadXml
{
    [DataContractAttribute]
    public enum ReportCenterArgType
    {
        /// <summary>
        /// The letters do not follow declaration order (String is "d", Float is "b"). Clients see
        /// only these letters, so member names can change freely, but changing a Value string
        /// breaks existing callers.
        /// </summary>
        [EnumMember(Value = "a")]
        Int,
        [EnumMember(Value = "d")]
        String,
        [EnumMember(Value = "b")]
        Float,
        [EnumMember(Value = "c")]
        Date,
        [EnumMember(Value = "e")]
        Select
    }
}
