/*
 * Ten user parameter slots for BACnet setup, each tied by ParameterId to one identifier, running
 * consecutively from 30.125 for UserParameter1 to 30.134 for UserParameter10.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.Bacnet
{
  public enum UserBacNetParameterField
  {
    [ParameterId("30.125")]
    UserParameter1,

    [ParameterId("30.126")]
    UserParameter2,

    [ParameterId("30.127")]
    UserParameter3,

    [ParameterId("30.128")]
    UserParameter4,

    [ParameterId("30.129")]
    UserParameter5,

    [ParameterId("30.130")]
    UserParameter6,

    [ParameterId("30.131")]
    UserParameter7,

    [ParameterId("30.132")]
    UserParameter8,

    [ParameterId("30.133")]
    UserParameter9,

    [ParameterId("30.134")]
    UserParameter10,
  }
}
