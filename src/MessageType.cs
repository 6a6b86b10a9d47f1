/*
 * Lists plugin message kinds: startup, ad, banner show and hide, more games.
 */
using UnityEngine;

public enum MessageType{start_plugin_manager,show_ad,show_banner,hide_banner,show_more_games,};
