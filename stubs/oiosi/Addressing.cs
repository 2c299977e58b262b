// Stand-in for the dk.gov.oiosi library, which no package registry serves: the addressing types
// that TSHandler's UDDI lookup uses, with only the members it calls.
namespace dk.gov.oiosi.addressing
{
    public class Identifier
    {
        public string KeyType { get; private set; }
        public string Value { get; private set; }

        public Identifier(string keyType, string value)
        {
            KeyType = keyType;
            Value = value;
        }
    }

    public enum EndpointAddressTypeCode
    {
        http,
        email
    }

    public class EndpointAddress
    {
        private readonly string address;

        public EndpointAddress(string address)
        {
            this.address = address;
        }

        public string GetKeyAsString()
        {
            return address;
        }
    }
}
