// Stand-in for the dk.gov.oiosi library: the certificate subject of a looked-up endpoint.
namespace dk.gov.oiosi.saml
{
    public class CertificateSubject
    {
        public string SubjectString { get; private set; }

        public CertificateSubject(string subjectString)
        {
            SubjectString = subjectString;
        }
    }
}
