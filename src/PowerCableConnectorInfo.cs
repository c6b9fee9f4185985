/// <summary>
/// Describes one power cable piece: a rotation type and a mid type for its middle part, and a
/// connector type for each of six directions suffixed F, R, B, L, U and D.
/// </summary>
public struct PowerCableConnectorInfo
{
	public BuildComponentBase.ROATATION_TYPE MidRotationType;

	public BuildComponentPowerCable.PC_MID_TYPE MidType;

	public BuildComponentPowerCable.PC_CONNECTOR_TYPE ConnectorTypeF;

	public BuildComponentPowerCable.PC_CONNECTOR_TYPE ConnectorTypeR;

	public BuildComponentPowerCable.PC_CONNECTOR_TYPE ConnectorTypeB;

	public BuildComponentPowerCable.PC_CONNECTOR_TYPE ConnectorTypeL;

	public BuildComponentPowerCable.PC_CONNECTOR_TYPE ConnectorTypeU;

	public BuildComponentPowerCable.PC_CONNECTOR_TYPE ConnectorTypeD;
}
