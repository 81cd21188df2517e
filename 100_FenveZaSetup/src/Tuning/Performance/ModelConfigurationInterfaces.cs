/*
 * Declares a delegate that builds a config value model from a config model.
 */
namespace FenveZa.Setup.Tuning.Performance {

    public delegate ConfigValueModel CreateConfigValueDelegate(ConfigModel model);
}
