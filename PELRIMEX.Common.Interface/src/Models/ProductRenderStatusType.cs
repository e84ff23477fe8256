/*
 * Three render states of a product; Ready is value 0.
 */
namespace PELRIMEX.Common.Interface.Models
{
	public enum ProductRenderStatusType
	{
		Ready,
		WaitingRender,
		RenderFailed
	}
}
