/*
 * Lets callers supply a check that accepts or rejects an X.509 certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace Alsanor.Services.Core.Network.SSL {
	public interface ISbsCertificateValidator
	{
		bool IsCertificateValid(X509Certificate certificate);
	}
}
