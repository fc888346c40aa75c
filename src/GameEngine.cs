/*
 * Declares the game engine kinds as one enumeration numbered from zero in listed order, so
 * inserting a member shifts the value of every later one.
 */
namespace fenmevan
{
	public enum GameEngine
	{
		standard, pyramid,blackhole,es,fs,mc,un,mt,logic,fan,clock,mem,sl,
		mahjong, lines, pc21, comb, Maze, cc, ss,sultan, la, bjsol,pair,dx,kc,dec,ci,
		wind,ord,pj,parade,dlp,kp,tlm,swp,s2048,pu,wif,flip,grav,route,p1,padedeux,
		pkrn,brick,patterns,rollout,pure,g24,pent,prl,pohtzee,frame,mazeking,tr,spin,mat,
		chess,domino,dominopyramid,dominomt,matador,polkadot,nei,castle,domsul,dominofree,crisscross,nobel,
		t8,down2,montana8,shift,over,dominogolf,bc,dominomem,mask,k9,oonsoo,mah,atom,sum,cube,chesssol,chesseater,alt,
		chessorder,chesspawn,mg,chessflip,circlesol,msh,nj,hidato,la8,cdomino,m3,hexl,hexp,clean,longpeg,flippeg,knighttour,
		/// <summary>
		/// last is the final member, so its value equals the number of members declared before it.
		/// </summary>
		numbrix,hexoklond, last
	}
}
