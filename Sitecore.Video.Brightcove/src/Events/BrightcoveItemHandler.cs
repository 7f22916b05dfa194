/*
 * Handles Sitecore item created, saved and deleting events by wrapping the event data in
 * Brightcove argument objects and running the matching named core pipeline. A static set of item
 * IDs, shared by all handler instances, guards the created and deleting runs. An item's ID is
 * added before its pipeline runs and removed after, so a nested event for the same item during
 * that run returns early. Saves are not guarded. Every check or change of the set locks on the set
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Events;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Events;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Pipelines.ItemCreated;
using Sitecore.Video.Brightcove.Pipelines.ItemDeleting;
using Sitecore.Video.Brightcove.Pipelines.ItemSaved;
using Sitecore.Data;

namespace Sitecore.Video.Brightcove.Events
{
    public class BrightcoveItemHandler
    {
        private static HashSet<ID> _itemsInProcess = new HashSet<ID>();
        
        protected virtual void OnItemCreated(object sender, EventArgs args)
        {
            Assert.ArgumentNotNull(args, "args");

            if (!(args is SitecoreEventArgs))
            {
                return;
            }

            SitecoreEventArgs sitecoreEventArgs = args as SitecoreEventArgs;

            // Only a created event whose first parameter is ItemCreatedEventArgs with an item
            // reaches the pipeline; any other shape returns without doing anything.
            ItemCreatedEventArgs itemCreatedEventArgs = Event.ExtractParameter(sitecoreEventArgs, 0) as ItemCreatedEventArgs;

            if (itemCreatedEventArgs == null || itemCreatedEventArgs.Item == null)
            {
                return;
            }

            Item item = itemCreatedEventArgs.Item;

            // Items with an empty name are skipped, and so is an item whose created pipeline is
            // already running, so a created event raised for it during that run does not start the
            // pipeline again.
            if (string.IsNullOrEmpty(item.Name) || IsItemInProcess(item))
            {
                return;
            }

            SetItemInProcess(item);

            BrightcoveItemCreatedArgs brightcoveItemCreatedArgs = new BrightcoveItemCreatedArgs(item);
            
            CorePipeline.Run("brightcoveItemCreated", brightcoveItemCreatedArgs);

            UnsetItemInProcess(item);
        }

        protected virtual void OnItemSaved(object sender, EventArgs args)
        {
            Assert.ArgumentNotNull(args, "args");

            // Parameter 1 is cast directly, so a value of another type throws here. The pipeline
            // receives only the changes, not a separate item.
            ItemChanges itemChanges = (ItemChanges)Event.ExtractParameter(args, 1);
            
            BrightcoveItemSavedArgs brightcoveItemSavedArgs = new BrightcoveItemSavedArgs(itemChanges);

            CorePipeline.Run("brightcoveItemSaved", brightcoveItemSavedArgs);
        }
        
        protected virtual void OnItemDeleting(object sender, EventArgs args)
        {
            Assert.ArgumentNotNull(args, "args");

            Item item = (Item)Event.ExtractParameter(args, 0);

            // The pipeline deletes the item itself, which raises this event again for it; that
            // second run is skipped, as OnItemCreated skips one for an item in process.
            if (IsItemInProcess(item))
            {
                return;
            }

            SetItemInProcess(item);

            BrightcoveItemDeletingArgs brightcoveItemDeletingArgs = new BrightcoveItemDeletingArgs(item);

            CorePipeline.Run("brightcoveItemDeleting", brightcoveItemDeletingArgs);

            UnsetItemInProcess(item);
        }
        
        protected virtual bool IsItemInProcess(Item item)
        {
            // HashSet is not thread-safe, so locking on it keeps checks and updates from events on
            // different threads from overlapping.
            lock (ItemsInProcess)
            {
                return ItemsInProcess.Contains(item.ID);
            }
        }

        protected virtual bool SetItemInProcess(Item item)
        {
            lock (ItemsInProcess)
            {
                return ItemsInProcess.Add(item.ID);
            }
        }

        protected virtual bool UnsetItemInProcess(Item item)
        {
            lock (ItemsInProcess)
            {
                return ItemsInProcess.Remove(item.ID);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply its own set; the three helpers lock on and use
        /// whatever this returns.
        /// </summary>
        protected virtual HashSet<ID> ItemsInProcess
        {
            get
            {
                return _itemsInProcess;
            }
        }
    }
}
