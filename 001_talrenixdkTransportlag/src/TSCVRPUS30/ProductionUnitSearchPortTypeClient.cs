namespace talrenix.dk.Transportlag.TSCVRPUS30
{
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class ProductionUnitSearchPortTypeClient : System.ServiceModel.ClientBase<ProductionUnitSearchPortType>, ProductionUnitSearchPortType
    {

        public ProductionUnitSearchPortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }


        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        searchProductionUnitResponse ProductionUnitSearchPortType.searchProductionUnit(searchProductionUnitRequest request)
        {

            return base.Channel.searchProductionUnit(request);
        }

        public SearchProductionUnitResponseType searchProductionUnit(SearchProductionUnitRequestType SearchProductionUnitRequest1)
        {
            searchProductionUnitRequest inValue = new searchProductionUnitRequest();
            inValue.SearchProductionUnitRequest1 = SearchProductionUnitRequest1;
            searchProductionUnitResponse retVal = ((ProductionUnitSearchPortType)(this)).searchProductionUnit(inValue);
            return retVal.SearchProductionUnitResponse1;
        }


    }
}
