namespace talrenix.dk.Transportlag.TSCVRLUG30
{
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class LegalUnitGetPortTypeClient : System.ServiceModel.ClientBase<LegalUnitGetPortType>, LegalUnitGetPortType
    {

        public LegalUnitGetPortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }


        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getLegalUnitResponse LegalUnitGetPortType.getLegalUnit(getLegalUnitRequest request)
        {

            return base.Channel.getLegalUnit(request);
        }

        public GetLegalUnitResponseType getLegalUnit(GetLegalUnitRequestType GetLegalUnitRequest1)
        {
            getLegalUnitRequest inValue = new getLegalUnitRequest();
            inValue.GetLegalUnitRequest1 = GetLegalUnitRequest1;
            getLegalUnitResponse retVal = ((LegalUnitGetPortType)(this)).getLegalUnit(inValue);
            return retVal.GetLegalUnitResponse1;
        }


    }
}
