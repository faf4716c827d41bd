/*
 * Wraps an updater model for injection. Get returns it unchanged and Get(string) is unsupported.
 * Clone needs the model to implement ICloneable, because the cast throws InvalidCastException
 * otherwise.
 */
using System;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;

namespace MeldeDex.InjectedObjects
{
    class UpdaterInjectedObject : IInjectedObject
    {
        private readonly IUpdaterModel _updaterService;

        public UpdaterInjectedObject(IUpdaterModel updaterService)
        {
            _updaterService = updaterService;
        }

        public object Get()
        {
            return _updaterService;
        }

        public object Get(string token)
        {
            throw new NotSupportedException();
        }

        public object Clone()
        {
            return new UpdaterInjectedObject((IUpdaterModel)((ICloneable)_updaterService).Clone());
        }
    }
}
