/*
 * Lets SignalR clients add, change, delete and sync export models, packs and e-mail configs. Each
 * change goes to one shared RWExportFiles store and is broadcast to all clients. Changes to packs,
 * configs and existing models also call TaskGenerator.InitTimers. Connecting clients are
 * registered by their "Name" header and sent the store's full contents.
 */
using Microsoft.AspNet.SignalR;
using PWExportModel;
using PWExportModel.Models;
using PWExportService.Apis;
using System;
using System.Collections.Generic;

namespace PWExportService.Hubs
{
    public class BaseHub : Hub
    {
        /// <summary>
        /// Static so that every hub instance, which SignalR may create per call, works on the same
        /// store obtained once from RWExportFiles.Get.
        /// </summary>
        private static RWExportFiles _RWExportFiles = RWExportFiles.Get();

        public BaseHub()
        {

        }

        public override System.Threading.Tasks.Task OnConnected()
        {
            // The user is keyed here by the "Name" request header, but on disconnect it is removed
            // by connection id.
            SignalRUser.AddOrGet(Context.Headers["Name"], Context);

            // Only the calling connection receives this initial snapshot; other clients are not
            // told about the new connection.
            Clients.Client(Context.ConnectionId).Connected(_RWExportFiles.GetAll());

            return base.OnConnected();
        }

        public override System.Threading.Tasks.Task OnDisconnected(bool stopCalled)
        {
            SignalRUser.Remove(Context.ConnectionId);

            return base.OnDisconnected(stopCalled);
        }

        public override System.Threading.Tasks.Task OnReconnected()
        {
            return base.OnReconnected();
        }

        /// <summary>
        /// Unlike pack and config changes, adding a model does not rebuild timers; it only stores
        /// the model and registers it with ViewClass.
        /// </summary>
        public void AddModel(Model ob)
        {
            _RWExportFiles.Add(ob, false);
            ViewClass.New(ob, false);
            Clients.All.AddedModel(ob);
        }

        public void AddPack(Pack ob)
        {
            _RWExportFiles.Add(ob, false);
            TaskGenerator.InitTimers();
            Clients.All.AddedPack(ob);
        }

        public void AddEMailConfig(Config ob)
        {
            _RWExportFiles.Add(ob, true);
            TaskGenerator.InitTimers();
            Clients.All.AddedEMailConfig(ob);
        }

        public void DeletedPack(Pack ob)
        {
            _RWExportFiles.Delete(ob);
            TaskGenerator.InitTimers();
            Clients.All.DeletedPack(ob);
        }

        public void DeletedModel(Model ob)
        {
            _RWExportFiles.Delete(ob);

            // Each pack returned by RemoveReference is rebroadcast, so clients see it without the
            // deleted model.
            foreach (Pack item in _RWExportFiles.RemoveReference(ob))
            {
                Clients.All.ChangedPack(item);
            }

            TaskGenerator.InitTimers();
            Clients.All.DeletedModel(ob);
        }

        public void ChangedPack(Pack ob)
        {
            _RWExportFiles.Update(ob);
            TaskGenerator.InitTimers();
            Clients.All.ChangedPack(ob);
        }

        public void ChangedModel(Model ob)
        {
            _RWExportFiles.Update(ob);
            ViewClass.ResetModel(ob);
            TaskGenerator.InitTimers();

            Clients.All.ChangedModel(ob);
        }

        public bool SyncOneWithSave(Pack pack)
        {
            // Saving first matters: SyncOne looks the pack up again in the store by Id, so it
            // syncs the data Update has just received rather than the copy stored before.
            ChangedPack(pack);
            SyncOne(pack.Id);
            return true;
        }

        public void SyncOne(Guid packId)
        {
            Pack pack = _RWExportFiles.Get<Pack>(packId.ToString());
            if (pack != null)
            {
                TaskGenerator.SyncOne(pack, 100);
            }

            Clients.All.ChangedPack(pack);
        }

        public void SyncOneFilter(string packName, List<Tuple<string, string>> filter)
        {
            try
            {
                Pack pack = _RWExportFiles.Get<Pack>(packName);
                if (pack != null)
                {
                    TaskGenerator.SyncOneFilter(pack, 100, filter);
                }

                Clients.All.ChangedPack(pack);
            }
            catch (Exception ex)
            {
                ExceptionApi.Log("Lorrira call TaskGenerator", ex, "SyncOneFilter");
            }
        }

        public bool WaitSyncOneFilter(string packName, List<Tuple<string, string>> filter)
        {
            // Stays false if the pack is not found or an exception is thrown before TaskGenerator
            // returns; failures are logged rather than thrown to the caller.
            bool retour = false;
            try
            {
                Pack pack = _RWExportFiles.Get<Pack>(packName);
                if (pack != null)
                {
                    retour = TaskGenerator.WaitSyncOneFilter(pack, filter);
                    if (!retour)
                    {
                        ExceptionApi.Log("WaitSyncOneFilter", "retour=false;" + packName, "WaitSyncOneFilter");
                    }
                }
                else
                {
                    ExceptionApi.Log("WaitSyncOneFilter", "Pack is null;PackName=" + packName, "WaitSyncOneFilter");
                }

                Clients.All.ChangedPack(pack);
            }
            catch (Exception ex)
            {

                ExceptionApi.Log("WaitSyncOneFilter", ex, "WaitSyncOneFilter");
            }

            return retour;
        }

        public void RAZDate(string id)
        {
            Pack pack = _RWExportFiles.Get<Pack>(id);

            if (pack != null)
            {
                // Sets the last sync time to the earliest DateTime before saving and rebuilding
                // the timers; an unknown id changes nothing and sends no broadcast.
                pack.LastSync = DateTime.MinValue;
                _RWExportFiles.Update(pack);
                TaskGenerator.InitTimers();
                Clients.All.ChangedPack(pack);
            }

        }
    }
}
