/*
 * Content-loading step that fetches all media objects of the Ooyala account with the args' API key
 * and secret. It creates a Sitecore item for each video and channel under RootItem and writes
 * progress lines to the job status. RootItem must be set by an earlier step such as
 * CreateAssetRootItem, or the Add call fails. Any exception adds a job message, aborts the
 * pipeline, is logged and is replaced by an OoyalaModuleException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Ooyala.Provider.Logic;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading.AssetLoading
{
    using Sitecore.Ooyala.Exceptions;
    using Data;
    using Data.Items;
    using Diagnostics;
    using Sitecore.Globalization;
    using Provider.Logic.MediaObjects;
    using Provider.Managers;
    using Manager.Helpers;
    using MediaContent;

    public class LoadAssets : ContentLoadingProcessorBase
    {
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "LoadAssets.args");
            Assert.ArgumentNotNull(args.AccountItem, "LoadAssets.args.AccountItem");
            try
            {
                var mediaManager = new MediaManager { Account = new Account(args.ApiKey, args.ApiSecret) };
                args.Job.Status.Messages.Add(Translate.Text("Loading assets from the Ooyala server is in process..."));
                var list = mediaManager.GetAllMedia();
                // The match is on exact type: subclasses of Video or Channel, and every other
                // media type, get no item.
                var videoList = list.Where(item => item.GetType() == typeof(Video)).ToList();
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Assets list contains {0} videos."), videoList.Count));
                var channelList = list.Where(item => item.GetType() == typeof(Channel)).ToList();
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Assets list contains {0} channels."), channelList.Count));
                args.Job.Status.Messages.Add(Translate.Text("Creating Video items is in process"));
                // All videos are created before any channel.
                Load(args.RootItem, videoList, Database.Master.GetTemplate(Templates.Video.TemplateID), mediaManager);
                args.Job.Status.Messages.Add(Translate.Text("Creating Video items passed with success"));
                args.Job.Status.Messages.Add(Translate.Text("Creating Channel items is in process"));
                Load(args.RootItem, channelList, Database.Master.GetTemplate(Templates.Channel.TemplateID), mediaManager);
                args.Job.Status.Messages.Add(Translate.Text("Updating Account Credentials passed with success!"));
                args.Job.Status.Messages.Add(Translate.Text("Loading assets passed with success"));
            }
            catch (Exception e)
            {
                args.Job.Status.Messages.Add(Translate.Text("Loading assets process failed."));
                args.AbortPipeline();
                Log.Error(string.Format("Sitecore.Ooyala module:    ***    LoadAssets process failed. An Exception is: {0}", e), this);
                throw new OoyalaModuleException("LoadAssets process failed");
            }
           
        }

        /// <summary>
        /// Adds one child per media object under rootItem, named through
        /// ItemHelper.NameNormalization, and then fills it through
        /// MediaContentManager.EditMediaItem. An exception on any object ends the loop and passes
        /// up to Process.
        /// </summary>
        protected virtual void Load(Item rootItem, List<MediaObject> list, TemplateItem template, MediaManager mediaManager)
        {
            foreach (var mediaObject in list)
            {
                var item = rootItem.Add(ItemHelper.NameNormalization(mediaObject.Name), template);
                MediaContentManager.EditMediaItem(item, mediaObject, false, mediaManager);
            }
        }
    }
}
