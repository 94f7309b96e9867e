/*
 * Maps request URL strings to local handler delegates, so that these requests can be answered on
 * the device instead of being sent out. Each CMRequestAction holds one URL, a flag saying whether
 * it is handled locally, and either a synchronous or an asynchronous handler, with IsAsync telling
 * which of the two is set. The static Dispatcher dictionary is filled once, in the static
 * constructor, before any code first reads it. Callers look up an incoming URL there and then
 * check IsLocal and IsAsync to decide how to invoke the handler.
 */
using System;
using System.Collections.Generic;
using BRIVABEX;
using BRIVABEX.Model;
using SimpleJson;
using UnityEngine;

namespace BRIVABEX
{
    /// <summary>
    /// One route entry; which handler field is set depends on the constructor used, and IsAsync
    /// records which one.
    /// </summary>
    public class CMRequestAction
    {
        public readonly string URL;
        public readonly bool IsLocal;
        public readonly bool IsAsync;
        /// <summary>
        /// Synchronous handler; null whenever IsAsync is true.
        /// </summary>
        public readonly LocalRequestAction Action;
        /// <summary>
        /// Asynchronous handler; null whenever IsAsync is false.
        /// </summary>
        public readonly LocalRequestAsyncAction AsyncAction;
        /// <summary>
        /// Keyed by the exact URL string; filled only in the static constructor.
        /// </summary>
        public static readonly Dictionary<string, CMRequestAction> Dispatcher;

        /// <summary>
        /// Builds a synchronous entry, leaving AsyncAction null.
        /// </summary>
        public CMRequestAction(string url, LocalRequestAction action, bool isLocal)
        {
            URL = url;
            Action = action;
            AsyncAction = null;
            IsLocal = isLocal;
            IsAsync = false;
        }

        /// <summary>
        /// Builds an asynchronous entry, leaving Action null.
        /// </summary>
        public CMRequestAction(string url, LocalRequestAsyncAction action, bool isLocal)
        {
            URL = url;
            Action = null;
            AsyncAction = action;
            IsLocal = isLocal;
            IsAsync = true;
        }

        /// <summary>
        /// Every call here uses a two-argument AddAction, so each route registered below is marked
        /// local.
        /// </summary>
        static CMRequestAction()
        {
            Dispatcher = new Dictionary<string, CMRequestAction>();
            AddAction("connector.entryPro01.req_my_id", CMLocalAdaptor.req_my_id);
            AddAction("connector.entryPro02.req_my_info", CMLocalAdaptor.req_my_info);
            AddAction("connector.entryPro03.req_friend_list", CMLocalAdaptor.req_friend_list);
            AddAction("connector.entryPro04.send_my_reset", CMLocalAdaptor.send_my_reset);
            AddAction("connector.entryPro07.req_my_notify", CMLocalAdaptor.req_my_notify);
            AddAction("connector.entryPro08.req_friend_near", CMLocalAdaptor.req_friend_near);
            AddAction("connector.entryPro11.req_reward_login", CMLocalAdaptor.req_reward_login);
            AddAction("connector.entryPro12.req_reward_task", CMLocalAdaptor.req_reward_task);
            AddAction("connector.entryPro13.req_buy_coin", CMLocalAdaptor.req_buy_coin);
            AddAction("connector.entryPro14.req_buy_dia", CMLocalAdaptor.req_buy_dia);
            AddAction("connector.entryPro15.req_upgrade_char", CMLocalAdaptor.req_upgrade_char);
            AddAction("connector.entryPro16.req_episode_relive", CMLocalAdaptor.req_episode_relive);
            AddAction("connector.entryPro17.req_upgrade_wings", CMLocalAdaptor.req_upgrade_wings);
            AddAction("connector.entryPro18.req_buy_energy", CMLocalAdaptor.req_buy_energy);
            AddAction("connector.entryPro19.req_buy_item", CMLocalAdaptor.req_buy_item);
            AddAction("connector.entryPro20.req_buy_char", CMLocalAdaptor.req_buy_char);
            AddAction("connector.entryPro21.req_buy_wings", CMLocalAdaptor.req_buy_wings);
            AddAction("connector.entryPro22.req_buy_wand", CMLocalAdaptor.req_buy_wand);
            // Wrapping the method in LocalRequestAsyncAction selects the async overload, so this
            // entry gets IsAsync set and its handler is given a response callback instead of
            // returning a value.
            AddAction("connector.entryPro25.req_my_daily", new LocalRequestAsyncAction(CMLocalAdaptor.req_my_daily));
            AddAction("connector.entryPro26.req_play_start", CMLocalAdaptor.req_play_start);
            AddAction("connector.entryPro27.req_play_end", CMLocalAdaptor.req_play_end);
            AddAction("connector.entryPro28.req_turntable", CMLocalAdaptor.req_turntable);
            AddAction("connector.entryPro29.req_select_update", CMLocalAdaptor.req_select_update);
            AddAction("connector.entryPro31.req_use_item", CMLocalAdaptor.req_use_item);
            AddAction("connector.entryPro33.req_user_simple", CMLocalAdaptor.req_user_simple);
            AddAction("connector.entryPro34.req_config_info", CMLocalAdaptor.req_config_info);
            AddAction("connector.entryPro35.req_energy_update", CMLocalAdaptor.req_energy_update);
            // Also wrapped explicitly so that it goes through the async overload.
            AddAction("connector.entryPro36.req_pay_com", new LocalRequestAsyncAction(CMLocalAdaptor.req_pay_com));
            AddAction("connector.entryPro41.req_unlock_wing_slot", CMLocalAdaptor.req_unlock_wing_slot);
        }

        /// <summary>
        /// The two-argument overloads always pass isLocal as true.
        /// </summary>
        private static void AddAction(string url, LocalRequestAction action)
        {
            CMRequestAction reqAction = new CMRequestAction(url, action, true);
            // Indexer assignment, so registering the same URL again replaces the earlier entry
            // instead of throwing.
            Dispatcher[url] = reqAction;
        }
        /// <summary>
        /// Lets a caller register a synchronous route with an explicit local flag.
        /// </summary>
        private static void AddAction(string url, LocalRequestAction action, bool isLocal)
        {
            CMRequestAction reqAction = new CMRequestAction(url, action, isLocal);
            Dispatcher[url] = reqAction;
        }

        private static void AddAction(string url, LocalRequestAsyncAction action)
        {
            CMRequestAction reqAction = new CMRequestAction(url, action, true);
            Dispatcher[url] = reqAction;
        }

        /// <summary>
        /// Async counterpart of the overload that takes an explicit local flag.
        /// </summary>
        private static void AddAction(string url, LocalRequestAsyncAction action, bool isLocal)
        {
            CMRequestAction reqAction = new CMRequestAction(url, action, isLocal);
            Dispatcher[url] = reqAction;
        }

    }
}
