/*
 * Converts positions between the battle camera, the UI canvas camera and the local space of the
 * NewGuider overlay. It also rescales guide rectangles. A battle-world point first becomes
 * battle-camera viewport coordinates. The canvas camera then maps it either into UI world space
 * or, through screen space, into the NewGuider RectTransform. TransNGBounds chains ChangeBounds
 * and ChangeBounds2. FightController.current, ZUITool.instance and the NewGuider singleton must
 * all exist before a call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class NewGuiderControllerTools
{
	public static Vector3 FWPosToUIWPos(this Vector3 worldPos)
	{
		// Viewport coordinates (0 to 1) mean the same thing for both cameras, so the point keeps
		// its place on screen when read back through the canvas camera.
		Vector3 pos = FightController.current.fightCamera.WorldToViewportPoint(worldPos);
		Camera camera = ZUITool.instance.SCanvas.worldCamera;
		return VectorTool.SetZ(camera.ViewportToWorldPoint(pos), 0);
	}
	
	public static Vector2 FWFUIWPosToGUIPos(this Vector3 Pos)
	{
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(ZUITool.instance.SCanvas.worldCamera, Pos);
		Camera camera = ZUITool.instance.SCanvas.worldCamera;
		RectTransform rect = CzfSingleton<NewGuider>.current.GetComponent<RectTransform>();
		Vector2 gPos;
		// A false result means the screen point could not be projected onto the rect's plane, and
		// the method throws instead of returning a point.
		if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, pos, camera, out gPos))
		{
			throw new Exception("坐标不在屏幕内");
		}
		
		// With a centered pivot, this moves the origin to the rect's top-left corner, and y grows
		// negative downward.
		gPos.x += rect.rect.width /2;
		gPos.y -= rect.rect.height /2;
		
		return gPos;
	}
	
	public static Vector2 FWPosToGPos(this Vector3 worldPos, Vector2 size)
	{
		Vector3 pos = FightController.current.fightCamera.WorldToViewportPoint(worldPos);
		Camera camera = ZUITool.instance.SCanvas.worldCamera;
		Vector3 pos2 = camera.ViewportToScreenPoint(pos);
		RectTransform rect = CzfSingleton<NewGuider>.current.GetComponent<RectTransform>();
		Vector2 gPos;
		if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, pos2, camera, out gPos))
		{
			throw new Exception("坐标不在屏幕内");
		}
		
		// Example: a 1334x750 rect, a target at local (0,0) and size (100,50) give (-50+667,
		// 25-375) = (617,-350), which is the top-left of a box centered on the target.
		gPos.x -= size.x / 2;
		gPos.y += size.y / 2;
		gPos.x += rect.rect.size.x / 2f;
		gPos.y -= rect.rect.size.y / 2f;
		
		return gPos;
	}

	private static Bounds ChangeBounds(Bounds old)
	{
		float oldScreenX = 1136;
		float oldScreenY = 640;

		Vector2 oldCenter = old.center;
		Vector2 oldSize = old.size;


		float newScreenX = 1334;
		float newScreenY = 750;

		// Each axis is scaled separately, so center (568,320) with size (100,64) becomes center
		// (667,375) with size about (117.4,75). The Vector2 arguments leave z at 0.
		Vector2 size = new Vector2(newScreenX / oldScreenX * oldSize.x, newScreenY / oldScreenY * oldSize.y);
		Vector2 center = new Vector2(newScreenX / oldScreenX * oldCenter.x, newScreenY / oldScreenY * oldCenter.y);

		return new Bounds(center, size);
	}
	
	public static Bounds ChangeBounds2(Bounds old, int type)
	{
		float oldCX = 1334;
		float oldCY = 750;
		Vector2 oldCenter = old.center;
		Vector2 oldSize = old.size;

		
		float es = 1334;
		float nscr = ZUITool.instance.GetScreenSize().y;
		
		if(type == 1)
		{
			// Type 1 works out to y = center.y + 750 - screen height. At a screen height of 800,
			// center.y 100 becomes 50, while x is kept.
			float yP = oldCY - oldSize.y  + oldCenter.y;

			float x = nscr - yP - oldSize.y;
			
			return new Bounds(new Vector2(oldCenter.x, -x), oldSize);
		}
		else if(type == 2)
		{
			float yP = oldCY - oldSize.y  + oldCenter.y;
			float xP = oldCX - oldSize.x - oldCenter.x;

			float s = es - xP - oldSize.x;
			float x = nscr - yP - oldSize.y;
			
			return new Bounds(new Vector2(s, -x), oldSize);
		}
		else if(type == 3)
		{
			float xP = oldCX - oldSize.x - oldCenter.x;
			
			float s = es - xP - oldSize.x;
			
			return new Bounds(new Vector2(s, oldCenter.y), oldSize);
		}
		else {
			// Any type other than 1, 2 or 3 returns the input unchanged, with z set to 0.
			return new Bounds(oldCenter, oldSize);
		}
	}

	public static Bounds TransNGBounds(this Bounds bounds, int type=0)
	{
		return ChangeBounds2(ChangeBounds(bounds), type);
	}
}
