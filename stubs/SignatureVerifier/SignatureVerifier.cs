// Stand-in for the Android package-signature reader: no package is installed here, so there is no signature (0).
public static class SignatureVerifier
{
	public static int signatureHash { get { return 0; } }
}
