namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class ProductionUnitGetPortTypeClient : System.ServiceModel.ClientBase<ProductionUnitGetPortType>, ProductionUnitGetPortType
    {

        public ProductionUnitGetPortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }


        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProductionUnitResponse ProductionUnitGetPortType.getProductionUnit(getProductionUnitRequest request)
        {

            return base.Channel.getProductionUnit(request);
        }

        public GetProductionUnitResponseType getProductionUnit(GetProductionUnitRequestType GetProductionUnitRequest1)
        {
            getProductionUnitRequest inValue = new getProductionUnitRequest();
            inValue.GetProductionUnitRequest1 = GetProductionUnitRequest1;
            getProductionUnitResponse retVal = ((ProductionUnitGetPortType)(this)).getProductionUnit(inValue);
            return retVal.GetProductionUnitResponse1;
        }


    }
}
