/*
 * Holds the tag strings that Level.Build assigns and that the scripts and Program search with
 * FindWithTag. Build and BuildGuy use guy, canvas, catch_point, finish_level, pause, guy_config,
 * finger_controller, time_stat, fade and clear. "Untagged" and "MainCamera" are written as
 * literals instead.
 */
using UnityEngine;

/// <summary>
/// The tag names that the scripts compare with; each equals its own name.
/// </summary>
public class Tags
{
	/// <summary>
	/// These are static readonly fields, not constants, so they cannot serve as switch case labels
	/// or attribute arguments.
	/// </summary>
	public static readonly string box_laser_kill = "box_laser_kill";
	public static readonly string bullet = "bullet";
	public static readonly string canvas = "canvas";
	public static readonly string catch_point = "catch_point";
	public static readonly string clear = "clear";
	public static readonly string enemy = "enemy";
	public static readonly string enemy_disc = "enemy_disc";
	public static readonly string enemy_friendly = "enemy_friendly";
	public static readonly string enemy_spider = "enemy_spider";
	public static readonly string fade = "fade";
	public static readonly string fan = "fan";
	public static readonly string finger_controller = "finger_controller";
	public static readonly string finish_level = "finish_level";
	public static readonly string generator = "generator";
	public static readonly string guy = "guy";
	public static readonly string guy_config = "guy_config";
	public static readonly string guy_hand = "guy_hand";
	public static readonly string guy_parts = "guy_parts";
	public static readonly string moving_physic_obj = "moving_physic_obj";
	public static readonly string no_connect_wall = "no_connect_wall";
	public static readonly string no_fan = "no_fan";
	public static readonly string not_shoot_wall = "not_shoot_wall";
	public static readonly string pause = "pause";
	public static readonly string ray_kill = "ray_kill";
	public static readonly string saw = "saw";
	public static readonly string time_stat = "time_stat";
	public static readonly string yello_wall = "yello_wall";
}
