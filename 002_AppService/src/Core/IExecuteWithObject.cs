/*
 * Contract for running with an object parameter, exposing a target and a deletion mark.
 */
namespace AppService.Core
{
	public interface IExecuteWithObject
	{
		object Target { get; }

		void ExecuteWithObject(object parameter);

		void MarkForDeletion();
	}
}
