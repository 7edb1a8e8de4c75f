/// <summary>
/// Outcomes of resolving a server address: two successes (0, 1), then two failures.
/// </summary>
public enum ServerAddressResolutionResultType
{
	VALID_LITERAL_IP_ADDRESS,
	FOUND_IP_ADDRESS_FROM_DNS_LOOKUP,
	HOST_NOT_FOUND,
	MALFORMED_SERVER_ADDRESS
}
