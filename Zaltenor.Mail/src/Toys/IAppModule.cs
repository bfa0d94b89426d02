/*
 * A module of an application, started and stopped by its host: Init before use, Run to start its
 * work, Done before the application ends.
 */
namespace Zaltenor.Toys {
	public interface IAppModule {
		void Init();
		void Run();
		void Done();
	}
}
